using UnityEngine;

// One mission of a set: its object is named MedalN, and AchieveTrophy saves BBAchieve + set + N once it is won.
public class Trophy : MonoBehaviour
{
    public int achievementSet;
    public string trophyName;
    public string description;
    public int reward;
    public bool isUnlocked;

    public void CheckUnlock()
    {
        string key = "BBAchieve" + achievementSet + name.Replace("Medal", string.Empty);
        isUnlocked = PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == 0;
    }
}
