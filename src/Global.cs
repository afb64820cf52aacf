using UnityEngine;

// The state every script of the game shares: the mode, the counters the level's ball scripts keep,
// and the level's objects (set by the level that loads).
public class Global
{
    public static GameManager GAME_MANAGER;
    public static UISlider POWER_SLIDER;
    public static string GAME_MODE = string.Empty;

    public static bool IS_GAME_PLAYING, CAN_SWIPE, IS_SWIPED;
    public static bool IS_ARCADE, IS_TIME_TRIAL, IS_SINGLE_BALL, IS_TOURNAMENT, IS_NETWORK, IS_TUTORIAL;
    public static bool IS_POS1_SUCCESS, IS_POS2_SUCCESS, CHECK_TUT_SCORE;
    public static bool PLAYER_DISCONNECTED, MY_PLAYER_DISCONNECTED;
    public static int BALLS_REMAINING = 9;
    public static int TIME_REMAINING = 60;
    public static int NETWORK_TIME;

    public static int BASKETS, BASKET_POINTS, CONTINUOUS_SHOTS, CONTINUOUS_FLAWLESS_SHOTS, FLAWLESS_BASKETS;
    public static int SCORE_MULTIPLIER, BONUS, TOTAL_SHOTS;
    public static int POWER_MULTIPLIER = 1;
    public static bool IS_2X_FLAMES_ON, IS_4X_FLAMES_ON;

    public static int OTHER_BASKETS, OTHER_BASKET_POINTS, OTHER_CONTINUOUS_SHOTS, OTHER_CONTINUOUS_FLAWLESS_SHOTS;
    public static int OTHER_FLAWLESS_BASKETS, OTHER_SCORE_MULTIPLIER;
    public static int OTHER_POWER_MULTIPLIER = 1;
    public static bool IS_OTHER_2X_FLAMES_ON, IS_OTHER_4X_FLAMES_ON;

    public static Texture MY_BALL_TEXTURE, OTHER_BALL_TEXTURE, MY_PLAYER_TEXTURE, OTHER_PLAYER_TEXTURE;

    // The board's power-ups: a 2x or a 4x multiplier.
    public static string[] POWERUPS_ARCADE = { "2x", "4x" };
    public static string[] POWERUPS_TIME_TRIAL = { "2x", "4x" };
    public static string ACTIVE_POWERUP = string.Empty;

    public static GameObject BOARD_POWERUP;
    public static UILabel BOARD_SPRITE;
    public static ParticleSystem[] NET_FLAMES = new ParticleSystem[0];
    public static GameObject[] CarsArray = new GameObject[0];
}
