using UnityEngine;

// A set of nine missions on the missions screen.
public class AchievementSet : MonoBehaviour
{
    // Shows each won mission with its set's ball and the others with the empty one.
    public void SetTrophies()
    {
        foreach (Transform t in transform)
        {
            Trophy trophy = t.GetComponent<Trophy>();
            if (trophy != null)
            {
                trophy.CheckUnlock();
                t.GetComponent<UISprite>().spriteName = trophy.isUnlocked ? "ball_" + trophy.achievementSet : "ball_bg";
            }
        }
    }
}
