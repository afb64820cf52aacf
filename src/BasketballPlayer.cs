using UnityEngine;

// The level's player. The ball's flight and the scoring belong to the level's ball scripts.
public class BasketballPlayer : MonoBehaviour
{
    void Start()
    {
        Global.GAME_MANAGER.bbPlayer = this;
    }

    // Shows the player's shot, for the tutorial.
    public void TutorialShoot()
    {
        GetComponent<Animation>().Play();
    }
}
