using System;

/// <summary>
/// Everything kept in the save file, written and read with BinaryFormatter by GameSavedManager.
/// Start values are set in GameSavedManager.createEmptyData.
/// </summary>
[Serializable]
public class GameSavedData
{
    [Serializable]
    public struct SAVED_LEVEL
    {
        public string levelName;
        //times are "--.--" until done, timeCompleted is "ERROR" while the level is won only by a secret
        public string timeCompleted;
        public string timeCompletedWithCollectable;
        //best time of any timed win, with or without the collectable
        public string timeCompletedWithoutCollectable;
        public int attemptCount;
        public bool gotCollectable;
        public bool secretCompleted;

        //won at least once, a secret win counts too (as the doors show it)
        public bool levelCompleted()
        {
            return timeCompleted != "--.--";
        }

        //best timed win, never "ERROR": "--.--" when the level was only won by a secret or not at all
        public string getBestTime()
        {
            return timeCompletedWithoutCollectable;
        }
    }

    public int cfgVersion;
    public string fileVersion;
    public string lastLevelCompleted;

    public bool gameCrashed;
    public bool watchedIntro;
    public int deathCount;
    public int exploadedDeathCount;
    public int collectableCurrency;
    public int enemiesDied;
    public int enemiesKilledByYou;
    public bool[] achievements;

    public bool knife2Unlocked;
    public bool knife3Unlocked;
    public bool knifeSpinUnlocked;

    public bool knife1Equiped;
    public bool knife2Equiped;
    public bool knife3Equiped;
    public bool knifeSpinEquiped;

    public bool switchNinjaTypeUnlocked;

    //settings
    public float MUSIC_VOLUME;
    public float SFX_VOLUME;
    public float GAME_SPEED;
    public bool SHOW_REPLAY;

    public SAVED_LEVEL[] greenLevels;
    public SAVED_LEVEL[] purpleLevels;
    public SAVED_LEVEL[] blackLevels;
}
