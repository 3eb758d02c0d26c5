using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's global state between scenes: settings (loaded and saved by GameSavedManager), the
/// knife setup, replay mode, checkpoints and how the next lobby should place the player.
/// </summary>
public static class GameModeManager
{
    public enum NINJA_TYPE { GREEN_NINJA, PURPLE_NINJA, BLACK_NINJA };
    public enum KNIFE_TYPE { KNIFE1, KNIFE2, KNIFE3 };
    public enum KNIFE_TRAIL_COLOR { WHITE, GREEN, RED };

    //this is the full game, not the demo
    public const bool IS_DEMO = false;
    //the one local player, GameManager ignores HUD cooldowns of any other number
    public const int PLAYER_NUM = 1;
    //bump whenever GameSavedData changes, older save files get replaced by a fresh one
    public const int CFG_VERSION = 1;
    public const string GAME_VERSION = "1.0";
    //delay before a menu activates the next scene, so the fade out can play
    public const float MENU_SWITCH_SCENE_TIME = 1.25f;

    //settings, start values match GameSavedManager.createEmptyData
    public static float MUSIC_VOLUME = 0.5f;
    public static float SFX_VOLUME = 0.5f;
    public static float GAME_SPEED = 1.15f;
    public static bool SHOW_REPLAY = true;

    //replay of the level just won, and its time for the grade
    public static bool IS_REPLAY_MODE = false;
    public static float REPLAY_MAX_TIME = 0;

    public static bool CAN_SWITCH_NINJA = false;
    public static bool JUST_UNLOCKED_NINJA_SWITCHER = false;
    public static bool INTRO_LAUNCHED_FROM_OPTIONS = false;

    //knife setup, start values match the knife 1 equipped in a new save
    public static bool KNIFE_SPIN = false;
    public static KNIFE_TYPE currentKnifeType = KNIFE_TYPE.KNIFE1;
    public static KNIFE_TRAIL_COLOR currentKnifeTrail = KNIFE_TRAIL_COLOR.WHITE;

    //losses forced by a secret during this attempt
    public static int forcedToLoseSecret = 0;

    //checkpoint used by SpawnManagerLevel on the next load of the same scene
    public static Vector3 newSpawnPoint = Vector3.zero;
    private static bool spawnPointChanged = false;

    //how the next lobby places the player: at the door of the last completed level (continue)
    //or of the level just exited (exit to lobby)
    public static bool CONTINUE_PRESSED = false;
    public static bool EXIT_TO_LOBBY_PRESSED = false;
    private static string exitedScene = string.Empty;

    //degrees clockwise from up: up 0, right 90, down 180, left 270
    public static float AngleFromVector2(Vector2 dir)
    {
        float angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;
        if (angle < 0)
        {
            angle += 360;
        }
        return angle;
    }

    public static void changeSpawnPoint(Vector3 spawnPoint)
    {
        newSpawnPoint = spawnPoint;
        spawnPointChanged = true;
    }

    public static bool wasSpawnPointChanged()
    {
        return spawnPointChanged;
    }

    public static void resetSpawnpointChanged()
    {
        spawnPointChanged = false;
        newSpawnPoint = Vector3.zero;
    }

    public static void continuePressed()
    {
        CONTINUE_PRESSED = true;
        EXIT_TO_LOBBY_PRESSED = false;
    }

    //remembers the level being left, the lobby spawns at its door
    public static void exitLevelPressed()
    {
        EXIT_TO_LOBBY_PRESSED = true;
        CONTINUE_PRESSED = false;
        exitedScene = SceneManager.GetActiveScene().name;
    }

    public static string getExitedScene()
    {
        return exitedScene;
    }

    //called when leaving for another scene (or restarting from a replay): the continue/exit
    //choice has been used, replay mode ends and the ghosts of the finished level are dropped
    public static void resetGoingToNewLevel()
    {
        CONTINUE_PRESSED = false;
        EXIT_TO_LOBBY_PRESSED = false;
        IS_REPLAY_MODE = false;
        ShadowPlayer.resetArrays();
    }

    public static void resetSecretStuffOnWin()
    {
        forcedToLoseSecret = 0;
    }

    public static void resetSecretStuffOnLose()
    {
        forcedToLoseSecret = 0;
    }
}
