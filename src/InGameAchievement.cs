using UnityEngine;

// An item of the missions list shown before and after a game.
public class InGameAchievement : MonoBehaviour
{
    public UISprite myBall;
    public UILabel aTitle;
    public UILabel aDescription;

    // Fades the item out: its mission is cleared.
    public void PlayTween()
    {
        TweenAlpha.Begin(gameObject, 1, 0);
    }
}
