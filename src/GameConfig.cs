/*
 * Global game settings: build, play state, difficulty and retry counters, compile-time debug
 * switches, timing values and ad unit IDs.
 */
using UnityEngine;

public class GameConfig
{
    // UPDATE VERSION
    public const string BUILD_VERSION = "v1.0.1";

    // GAME STATE (GAME_STATE)
    public static bool IS_PLAYING;

    // GAME DIFFICULTY (GAME_DIFFICULTY)
    public static GameDifficulty DEFAULT_DIFFICULTY;
    /// <summary>
    /// A static counter that can change at runtime, unlike the constant cap MAX_NORMAL_RETRY below.
    /// </summary>
    public static int RETRY_COUNT_NORMAL = 0;
    public const int MAX_NORMAL_RETRY = 3;

    // DEBUG (IS_DEBUG)
    public const bool IS_DEDUG_MODE = false;
    /// <summary>
    /// Being const, these flags are folded in at compile time, so changing one needs a rebuild.
    /// </summary>
    public const bool IS_DEDUG_AI_MODE = false;
    public const bool IS_DEBUG_OBJECT_MODE = false;
    public const bool IS_DEBUG_TRIGGER_MODE = false;
    public const bool IS_DEBUG_PLAYER_MODE = false;
    public const bool IS_DEDUG_UI_MODE = false;
    public const bool IS_DEDUG_UI_DATABASE = false;
    public const bool IS_DEDUG_AP_DATABASE = false;
    public const bool IS_DEBUG_FB_DATABASE = false;
    public const bool IS_DEBUG_MODE_GIZMO = false; // SHOW & HIDE GIZMO

    // SECURITY (IS_SECURITY)
    public const string GAME_MD5_HASH = "YOUR_GAME_HASH_KEY";

    // SETTING
    public const float GAME_TIME_SCALE = 1.1f;          // "1.1f" - in normal
    /// <summary>
    /// A 0.01 s fixed step gives 100 physics updates per game second; with time scale 1.1, that is
    /// about 110 per real second.
    /// </summary>
    public const float GAME_FIXED_TIMESTEP = 0.01f;     // "0.01f" - in normal

    // ADMOB (IS_ADMOB)
    public const string ADMOB_APP_ID = "YOUR_ADMOB_APP_ID";
    public const string ANDROID_BANNER_ID = "YOUR_ANDROID_BANNER_ID";
    public const string ANDROID_INTERSTITIAL_ID = "YOUR_ANDROID_INTERSTITIAL_ID";
    public const string ANDROID_REWARD_ID = "YOUR_ANDROID_REWARD_ID";

    public static bool IS_FIRST_TIME_MINIGAME = true;
    public static bool IS_TUTORIAL = true;
}
