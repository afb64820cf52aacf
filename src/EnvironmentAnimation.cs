using UnityEngine;

// The court's one-time animation, played when StreetAlley has just been bought (RunOnce).
public class EnvironmentAnimation : MonoBehaviour
{
    public static bool RunOnce;

    void Update()
    {
        if (RunOnce)
        {
            RunOnce = false;
            GetComponent<Animation>().Play();
        }
    }
}
