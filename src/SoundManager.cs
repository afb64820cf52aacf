/*
 * Holds twelve AudioSource fields and publishes itself through the static instance in Awake.
 */
using UnityEngine;

// The game's sounds, one AudioSource each.
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource main, ballThrow, basket, bounceBoard, bounceFloor, bounceNet;
    public AudioSource netBurning, powerUp, win, WinGame, gameOver, ballFlames;

    void Awake()
    {
        instance = this;
    }
}
