/*
 * Keeps one shared save record in memory for the whole game and loads it from a binary file in the
 * persistent data path when the first instance wakes. If the file is missing, unreadable or older
 * than the current config version, the record is rebuilt with defaults and written back. Gameplay
 * code changes the record through the accessors and through CompletedLevel, which merges a
 * finished run into the level tables. Changes stay in memory until SaveDataToFile writes the
 * record in a coroutine one frame later; callers can poll getFinishedSavingGame to know when that
 * write is done. Settings are copied between the record and GameModeManager statics on load and on
 * save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class GameSavedManager : MonoBehaviour {

    /// <summary>
    /// Each of the three level arrays (green, purple, black) is sized by this count, and every loop
    /// over them uses it as its bound.
    /// </summary>
    public const int NUM_OF_LEVELS_FOR_NINJA_TYPE = 11; //6 lvls + 4 star lvls + 1 boss = 11
    /// <summary>
    /// createEmptyData writes the boss level name into this slot after the regular names, so the
    /// last slot of each array always holds the boss entry.
    /// </summary>
    const int BOSS_LEVEL_INDEX = 10; //boss level is at the last index always!.
    /// <summary>
    /// createEmptyData stores this marker in lastLevelCompleted until CompletedLevel records a real
    /// level name.
    /// </summary>
    public static string LAST_LVL_COMPLETED_NONE = "NONE";

    /// <summary>
    /// The record is static, so every accessor reads the one record loaded by the first instance's
    /// Awake.
    /// </summary>
    static GameSavedData gameSavedData;
    /// <summary>
    /// This is false from the moment SaveDataToFile is called until its coroutine has tried the
    /// write, whether that write succeeded or not.
    /// </summary>
    bool finishedSavingGame;
    static GameSavedManager instance;
    public static GameSavedManager Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// Appended directly to Application.persistentDataPath, so the save sits next to that folder
    /// path string with this suffix rather than inside the folder.
    /// </summary>
    static string FILE_EXTENSION = ".dat";

    void Awake()
    {
        // Only the first instance sets the singleton and loads data; a later instance leaves both
        // the singleton and the loaded record unchanged.
        if (instance == null)
        {
            instance = this;
            Debug.Log("Game saved manager created...");

            // Called before the save is loaded.
            LevelChooser.InitializeArrays();
            // Demo builds switch to their own extension before loading, so demo and full builds
            // read and write separate files.
            if (GameModeManager.IS_DEMO)
            {
                FILE_EXTENSION = ".demo";
            }

            LoadDataFromFile();
        }
    }

    public bool knifeSpinUnlocked()
    {
        return gameSavedData.knifeSpinUnlocked;
    }
    public bool knife2Unlocked()
    {
        return gameSavedData.knife2Unlocked;
    }
    public bool knife3Unlocked()
    {
        return gameSavedData.knife3Unlocked;
    }

    public void setKnifeSpinUnlocked()
    {
        gameSavedData.knifeSpinUnlocked = true;
    }
    public void setKnife2Unlocked()
    {
        gameSavedData.knife2Unlocked = true;
    }
    public void setKnife3Unlocked()
    {
        gameSavedData.knife3Unlocked = true;
    }
    public void setSwitchNinjaUnlocked()
    {
        gameSavedData.switchNinjaTypeUnlocked = true;
    }

    public int getCollectableCurrency()
    {
        return gameSavedData.collectableCurrency;
    }
    /// <summary>
    /// The result is clamped to the range 0 to 33; for example, 30 plus 5 gives 35, which is stored
    /// as 33, and 2 minus 5 gives 0.
    /// </summary>
    public void addToCollectableCurrency(int value)
    {
        gameSavedData.collectableCurrency = gameSavedData.collectableCurrency + value;

        if (gameSavedData.collectableCurrency < 0) // safety check!
        {
            gameSavedData.collectableCurrency = 0;
        }

        if (gameSavedData.collectableCurrency > 33) //safety check!
        {
            gameSavedData.collectableCurrency = 33;
        }
    }

    public GameSavedData getGameSavedData()
    {
        return gameSavedData;
    }

    //does not check for null for gsavedLevels below, caller should have already checked for this!
    public GameSavedData.SAVED_LEVEL getBossLevelFromNinjaType(GameModeManager.NINJA_TYPE type)
    {
        // Each ninja type maps to its own boss level name and is searched only in that type's
        // array.
        if (type == GameModeManager.NINJA_TYPE.GREEN_NINJA)
        {
            return getLevelInfo("LevelBOSSG", type);
        }
        else if (type == GameModeManager.NINJA_TYPE.PURPLE_NINJA)
        {
            return getLevelInfo("LevelBOSSC", type);
        }
        else if (type == GameModeManager.NINJA_TYPE.BLACK_NINJA)
        {
            return getLevelInfo("LevelBOSSB", type);
        }

        // Any other ninja type gets a default level entry instead of a lookup.
        return new GameSavedData.SAVED_LEVEL();
    }

    public GameSavedData.SAVED_LEVEL getLevelInfo(string levelName)
    {
        // The arrays are searched in the order green, purple, black, and the first entry whose
        // name matches is returned.
        for (int i = 0; i < NUM_OF_LEVELS_FOR_NINJA_TYPE; i++)
        {
            if (gameSavedData.greenLevels[i].levelName == levelName)
            {
                return gameSavedData.greenLevels[i];
            }
        }

        for (int i = 0; i < NUM_OF_LEVELS_FOR_NINJA_TYPE; i++)
        {
            if (gameSavedData.purpleLevels[i].levelName == levelName)
            {
                return gameSavedData.purpleLevels[i];
            }
        }

        for (int i = 0; i < NUM_OF_LEVELS_FOR_NINJA_TYPE; i++)
        {
            if (gameSavedData.blackLevels[i].levelName == levelName)
            {
                return gameSavedData.blackLevels[i];
            }
        }

        //welp something happened.. level not found!

        Debug.Log("Couldn't find level name:" + levelName);
        // On no match the caller gets a default entry, and the miss is only logged.
        return new GameSavedData.SAVED_LEVEL();
    }

    public GameSavedData.SAVED_LEVEL getLevelInfo(string levelName, GameModeManager.NINJA_TYPE type)
    {
        // Unlike the one-argument overload, only the array for the given type is searched, so a
        // name from another type's array is not found here.
        if (type == GameModeManager.NINJA_TYPE.GREEN_NINJA)
        {
            for (int i = 0; i < NUM_OF_LEVELS_FOR_NINJA_TYPE; i++)
            {
                if (gameSavedData.greenLevels[i].levelName == levelName)
                {
                    return gameSavedData.greenLevels[i];
                }
            }
        }
        else if (type == GameModeManager.NINJA_TYPE.PURPLE_NINJA)
        {
            for (int i = 0; i < NUM_OF_LEVELS_FOR_NINJA_TYPE; i++)
            {
                if (gameSavedData.purpleLevels[i].levelName == levelName)
                {
                    return gameSavedData.purpleLevels[i];
                }
            }
        }
        else if (type == GameModeManager.NINJA_TYPE.BLACK_NINJA)
        {
            for (int i = 0; i < NUM_OF_LEVELS_FOR_NINJA_TYPE; i++)
            {
                if (gameSavedData.blackLevels[i].levelName == levelName)
                {
                    return gameSavedData.blackLevels[i];
                }
            }
        }

        //welp something happened.. level not found!

        Debug.Log("Couldn't find level name:" + levelName);
        // This also covers a ninja type other than the three handled above.
        return new GameSavedData.SAVED_LEVEL();
    }

    public void setGameCrashed(bool crashed)
    {
        gameSavedData.gameCrashed = crashed;
    }

    public void SaveMiscVariables()
    {
        // The current settings from GameModeManager are copied into the record; SaveDataToFile
        // calls this first, so every write carries the latest settings.
        gameSavedData.MUSIC_VOLUME = GameModeManager.MUSIC_VOLUME;
        gameSavedData.SFX_VOLUME = GameModeManager.SFX_VOLUME;
        gameSavedData.GAME_SPEED = GameModeManager.GAME_SPEED;
        gameSavedData.SHOW_REPLAY = GameModeManager.SHOW_REPLAY;
    }

    public void incrementDeathCount()
    {
        gameSavedData.deathCount++;
    }
    public void incrementExploadDeathCount()
    {
        gameSavedData.exploadedDeathCount++;
    }
    public void incrementEnemiesKilled()
    {
        gameSavedData.enemiesDied++;
    }
    public void incrementEnemiesKilledByYou()
    {
        gameSavedData.enemiesKilledByYou++;
    }
    public bool hasWatchedIntro()
    {
        return gameSavedData.watchedIntro;
    }

    public void setWatchedIntro()
    {
        gameSavedData.watchedIntro = true;
    }
    
    //make sure knife type, knife trail and knife spin gets setup after loading from disk!
    public void setKnifeConfig()
    {
        // When both are set, knife 3 wins over knife 2; with neither set, knife 1 and the white
        // trail are used.
        if (gameSavedData.knife3Equiped)
        {
            GameModeManager.currentKnifeType = GameModeManager.KNIFE_TYPE.KNIFE3;
            GameModeManager.currentKnifeTrail = GameModeManager.KNIFE_TRAIL_COLOR.RED;
        }
        else if (gameSavedData.knife2Equiped)
        {
            GameModeManager.currentKnifeType = GameModeManager.KNIFE_TYPE.KNIFE2;
            GameModeManager.currentKnifeTrail = GameModeManager.KNIFE_TRAIL_COLOR.GREEN;
        }
        else
        {
            GameModeManager.currentKnifeType = GameModeManager.KNIFE_TYPE.KNIFE1;
            GameModeManager.currentKnifeTrail = GameModeManager.KNIFE_TRAIL_COLOR.WHITE;
        }

        // The spin flag is applied apart from the knife choice, so it can be on with any of the
        // three knives.
        GameModeManager.KNIFE_SPIN = gameSavedData.knifeSpinEquiped;
    }

    public void CompletedLevel(string levelName, string newTime, bool gotCollectable, int attemptCount, bool saveDataToFile = false)
    {
        // "ERROR" marks a secret level run and is not a time, so the replay length is changed only
        // for real times; a time that fails to parse sets it to 0.
        if (newTime != "ERROR")
        {
            try
            {
                GameModeManager.REPLAY_MAX_TIME = float.Parse(newTime);
            }
            catch
            {
                GameModeManager.REPLAY_MAX_TIME = 0;
            }
        }

        //remember the last level completed
        gameSavedData.lastLevelCompleted = levelName;

        //find the level and update it from green levels
        bool levelFound = false;
        // The levelFound flag ends this loop at the first match and also stops the purple and
        // black loops from running their searches.
        for (int i = 0; i < gameSavedData.greenLevels.Length && !levelFound; i++)
        {
            if (gameSavedData.greenLevels[i].levelName == levelName)
            {
                levelFound = true;

                // timeCompleted is updated for every kind of run, including "ERROR" runs.
                gameSavedData.greenLevels[i].timeCompleted = setBestLevelTime(newTime, gameSavedData.greenLevels[i].timeCompleted);
                if (gotCollectable && newTime != "ERROR") {
                    // A run with the collectable also competes for the best time without it; for
                    // example, with 12.5 and an old without-collectable time of 14.0, both entries
                    // end up as 12.5.
                    gameSavedData.greenLevels[i].timeCompletedWithCollectable = compareTime(newTime, gameSavedData.greenLevels[i].timeCompletedWithCollectable);
                    gameSavedData.greenLevels[i].timeCompletedWithoutCollectable = compareTime(gameSavedData.greenLevels[i].timeCompletedWithCollectable, gameSavedData.greenLevels[i].timeCompletedWithoutCollectable);
                }
                else if (!gotCollectable && newTime != "ERROR")
                {
                    gameSavedData.greenLevels[i].timeCompletedWithoutCollectable = compareTime(newTime, gameSavedData.greenLevels[i].timeCompletedWithoutCollectable);
                }else if(newTime == "ERROR")
                {
                    //error means we just completed secret level
                    gameSavedData.greenLevels[i].secretCompleted = true;
                }

                // Attempts add up across runs rather than being replaced.
                gameSavedData.greenLevels[i].attemptCount = gameSavedData.greenLevels[i].attemptCount + attemptCount;
                // The currency grows by one only the first time this level's collectable is taken;
                // later runs with it add nothing.
                if (!gameSavedData.greenLevels[i].gotCollectable && gotCollectable)
                {
                    //increment count only if we just got it the first time!
                    gameSavedData.collectableCurrency = gameSavedData.collectableCurrency + 1;
                    gameSavedData.greenLevels[i].gotCollectable = true;
                }
            }
        }

        //find the level and update it from purple levels
        for (int i = 0; i < gameSavedData.purpleLevels.Length && !levelFound; i++)
        {
            if (gameSavedData.purpleLevels[i].levelName == levelName)
            {
                levelFound = true;

                gameSavedData.purpleLevels[i].timeCompleted = setBestLevelTime(newTime, gameSavedData.purpleLevels[i].timeCompleted);

                if (gotCollectable && newTime != "ERROR")
                {
                    gameSavedData.purpleLevels[i].timeCompletedWithCollectable = compareTime(newTime, gameSavedData.purpleLevels[i].timeCompletedWithCollectable);
                    gameSavedData.purpleLevels[i].timeCompletedWithoutCollectable = compareTime(gameSavedData.purpleLevels[i].timeCompletedWithCollectable, gameSavedData.purpleLevels[i].timeCompletedWithoutCollectable);
                }
                else if (!gotCollectable && newTime != "ERROR")
                {
                    gameSavedData.purpleLevels[i].timeCompletedWithoutCollectable = compareTime(newTime, gameSavedData.purpleLevels[i].timeCompletedWithoutCollectable);
                }
                else if (newTime == "ERROR")
                {
                    //error means we just completed secret level
                    gameSavedData.purpleLevels[i].secretCompleted = true;
                }

                gameSavedData.purpleLevels[i].attemptCount = gameSavedData.purpleLevels[i].attemptCount + attemptCount;
                if (!gameSavedData.purpleLevels[i].gotCollectable && gotCollectable)
                {
                    //increment count only if we just got it the first time!
                    gameSavedData.collectableCurrency = gameSavedData.collectableCurrency + 1;
                    gameSavedData.purpleLevels[i].gotCollectable = true;
                }
            }
        }

        //find the level and update it from black levels
        for (int i = 0; i < gameSavedData.blackLevels.Length && !levelFound; i++)
        {
            if (gameSavedData.blackLevels[i].levelName == levelName)
            {
                levelFound = true;

                gameSavedData.blackLevels[i].timeCompleted = setBestLevelTime(newTime, gameSavedData.blackLevels[i].timeCompleted);
                
                if (gotCollectable && newTime != "ERROR")
                {
                    gameSavedData.blackLevels[i].timeCompletedWithCollectable = compareTime(newTime, gameSavedData.blackLevels[i].timeCompletedWithCollectable);
                    gameSavedData.blackLevels[i].timeCompletedWithoutCollectable = compareTime(gameSavedData.blackLevels[i].timeCompletedWithCollectable, gameSavedData.blackLevels[i].timeCompletedWithoutCollectable);
                }
                else if (!gotCollectable && newTime != "ERROR")
                {
                    gameSavedData.blackLevels[i].timeCompletedWithoutCollectable = compareTime(newTime, gameSavedData.blackLevels[i].timeCompletedWithoutCollectable);
                }
                else if (newTime == "ERROR")
                {
                    //error means we just completed secret level
                    gameSavedData.blackLevels[i].secretCompleted = true;
                }

                gameSavedData.blackLevels[i].attemptCount = gameSavedData.blackLevels[i].attemptCount + attemptCount;
                if (!gameSavedData.blackLevels[i].gotCollectable && gotCollectable)
                {
                    //increment count only if we just got it the first time!
                    gameSavedData.collectableCurrency = gameSavedData.collectableCurrency + 1;
                    gameSavedData.blackLevels[i].gotCollectable = true;
                }
            }
        }

        // The record is written only when the level was found and the caller asked for it;
        // otherwise changes stay in memory until a later SaveDataToFile.
        if (!levelFound)
        {
            Debug.LogWarning("Couldn't find level to add to save game:" + levelName);
        }
        else if (saveDataToFile && levelFound)
        {
            SaveDataToFile();
        }
    }

    /// <summary>
    /// Returns the better of two time strings: an empty old record ("--.--") takes the new value as
    /// is, an "ERROR" run keeps the old value, an "ERROR" old value is replaced, and otherwise the
    /// lower number wins. For example, a new time of "9.8" against an old time of "10.2" returns
    /// "9.8".
    /// </summary>
    string setBestLevelTime(string newTime, string oldTime)
    {
        // This comes before the "ERROR" check, so an empty record takes "ERROR" as its stored
        // value.
        if (oldTime == "--.--")
        {
            return newTime;
        }
        if (newTime == "ERROR")
        {
            return oldTime;
        }

        float newFloatTime = float.Parse(newTime);
        if (oldTime == "ERROR")
        {
            return newTime;
        }
        float oldTimeFloat = float.Parse(oldTime);
        if (newFloatTime < oldTimeFloat)
        {
            return newTime;
        }

        return oldTime;
    }

    /// <summary>
    /// Like setBestLevelTime but without the "ERROR" cases, so both strings must parse as floats
    /// unless the old one is "--.--". CompletedLevel calls it only for runs that are not "ERROR".
    /// </summary>
    string compareTime(string newTime, string oldTime)
    {
        if (oldTime == "--.--")
        {
            return newTime;
        }

        float oldTimeFloat = float.Parse(oldTime);
        float newTimeFloat = float.Parse(newTime);
        if (newTimeFloat < oldTimeFloat)
        {
            return newTime;
        }
        return oldTime;
    }

    /// <summary>
    /// After the file is removed, the in-memory record is reset and written back at once, so a new
    /// file exists again once the coroutine has run; keepMiscSettings decides whether the current
    /// settings survive the reset.
    /// </summary>
    public void deleteSavedGameFile(bool keepMiscSettings)
    {
        Debug.Log("Deleting file:" + Application.persistentDataPath + FILE_EXTENSION);
        File.Delete(Application.persistentDataPath + FILE_EXTENSION);  //removes config file
        createEmptyData(keepMiscSettings);
        SaveDataToFile();
    }

    public void SaveDataToFile()
    {
        SaveMiscVariables();
        // Cleared before the coroutine starts so a caller polling getFinishedSavingGame waits for
        // this write.
        finishedSavingGame = false;
        StartCoroutine(SaveDataToFileCR());
        
    }
    IEnumerator SaveDataToFileCR()
    {
        // Waiting one frame lets other changes made in the same frame reach the record before it
        // is serialized.
        yield return null;
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create overwrites any earlier save at this path.
            FileStream file = File.Create(Application.persistentDataPath + FILE_EXTENSION);
            bf.Serialize(file, gameSavedData);
            file.Close();
            Debug.Log("Game data saved to file:" + file.Name);
        }
        catch (System.Exception e)
        {
            Debug.Log("Game data save failed...." + e.ToString());
        }
        // Set after the try and catch, so a failed write also reports the save as finished.
        finishedSavingGame = true;
    }

    public bool getFinishedSavingGame()
    {
        return finishedSavingGame;
    }

    /// <summary>
    /// Used when there is no usable file: resets the record to defaults with default settings and
    /// writes it.
    /// </summary>
    void createEmptyNewConfig()
    {
        createEmptyData();
        SaveDataToFile();
    }

    void LoadDataFromFile()
    {
        try
        {
            if (File.Exists(Application.persistentDataPath + FILE_EXTENSION))
            {
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + FILE_EXTENSION, FileMode.Open);
                // The finally closes the stream even when deserialization throws; the outer catch
                // then starts over with fresh data.
                try
                {
                    gameSavedData = (GameSavedData)bf.Deserialize(file);
                }
                finally
                {
                    file.Close();
                }
                // A file written with an older config version is not used for progress; the record
                // is rebuilt and written again.
                if (gameSavedData.cfgVersion < GameModeManager.CFG_VERSION)
                {
                    //this will happen any time a new var gets added to the GAME SAVED DATA FILE!
                    Debug.Log("Wrong config version:" + gameSavedData.cfgVersion);

                    //keep the player's settings from the old file, only the progress starts over
                    GameModeManager.SFX_VOLUME = gameSavedData.SFX_VOLUME;
                    GameModeManager.MUSIC_VOLUME = gameSavedData.MUSIC_VOLUME;
                    GameModeManager.GAME_SPEED = gameSavedData.GAME_SPEED;
                    GameModeManager.SHOW_REPLAY = gameSavedData.SHOW_REPLAY;
                    deleteSavedGameFile(true);
                    createEmptyNewConfig();
                }
                else
                {
                    // Only a current-version file has its knife choices applied to GameModeManager
                    // here.
                    setKnifeConfig();
                    Debug.Log("Game data loaded from:" + file.Name + "");
                }
            }
            else
            {
                Debug.Log("No file found creating new file:" + Application.persistentDataPath + FILE_EXTENSION);
                createEmptyNewConfig();
            }

            // These run on every path that reaches them, so after loading or rebuilding, the
            // GameModeManager settings always match the record.
            GameModeManager.SFX_VOLUME = gameSavedData.SFX_VOLUME;
            GameModeManager.MUSIC_VOLUME = gameSavedData.MUSIC_VOLUME;
            GameModeManager.GAME_SPEED = gameSavedData.GAME_SPEED;
            GameModeManager.SHOW_REPLAY = gameSavedData.SHOW_REPLAY;
            //makes switching ninja unlocked!
            GameModeManager.CAN_SWITCH_NINJA = gameSavedData.switchNinjaTypeUnlocked;
        }
        catch (System.Exception e)
        {
            // Any failure, including a file that cannot be deserialized into the current record,
            // ends with a fresh default record that is saved.
            Debug.LogWarning("Something bad happened when trying to load save file:" + e.ToString());
            createEmptyNewConfig();
        }
    }

    //this is not creating anything, just resets the current static attr gameSavedData to bunk data
    //passing in bool means keep the old settings for previous save, only used if we detect a new CFG version in that case no problem.
    void createEmptyData(bool keepMiscSettings = false)
    {
        //make new data if necessary
        if (gameSavedData == null)
        {
            // An existing record is reused and overwritten field by field rather than replaced.
            gameSavedData = new GameSavedData();
        }

        //start values
        gameSavedData.cfgVersion = GameModeManager.CFG_VERSION;          //SUPER IMPORTANT FOR FUTURE VERSION UPGRADES!
        gameSavedData.fileVersion = GameModeManager.GAME_VERSION;        //different from cfg version above
        gameSavedData.lastLevelCompleted = LAST_LVL_COMPLETED_NONE;

        gameSavedData.gameCrashed = false;
        gameSavedData.watchedIntro = false;
        gameSavedData.deathCount = 0;
        gameSavedData.exploadedDeathCount = 0;
        gameSavedData.collectableCurrency = 0;
        gameSavedData.enemiesDied = 0;
        gameSavedData.enemiesKilledByYou = 0;
        // The achievement table is fixed at 30 flags, all false.
        gameSavedData.achievements = new bool[30];
        for (int i = 0; i < 30; i++)
        {
            gameSavedData.achievements[i] = false;
        }

        //stuff its unlocked
        gameSavedData.knife2Unlocked = false;
        gameSavedData.knife3Unlocked = false;
        gameSavedData.knifeSpinUnlocked = false;

        // Knife 1 starts equipped, so setKnifeConfig selects knife 1 with the white trail for a
        // new record.
        gameSavedData.knife1Equiped = true;         //knife 1 is white trail original knife
        gameSavedData.knife2Equiped = false;        //greenish trail
        gameSavedData.knife3Equiped = false;        //redish trail
        gameSavedData.knifeSpinEquiped = false;         //whether or not we should have knife spin!

        gameSavedData.switchNinjaTypeUnlocked = false;

        if (!keepMiscSettings)
        {
            gameSavedData.MUSIC_VOLUME = 0.5f;
            gameSavedData.SFX_VOLUME = 0.5f;
            gameSavedData.GAME_SPEED = 1.15f;
            gameSavedData.SHOW_REPLAY = true;
        }
        else
        {
            //use the existing values, we changed the config file for a new CFG version..
            gameSavedData.MUSIC_VOLUME = GameModeManager.MUSIC_VOLUME;
            gameSavedData.SFX_VOLUME = GameModeManager.SFX_VOLUME;
            gameSavedData.GAME_SPEED = GameModeManager.GAME_SPEED;
            gameSavedData.SHOW_REPLAY = GameModeManager.SHOW_REPLAY;
        }

        // Regular names are "Level" plus the 1-based index plus a type letter; for example, i = 0
        // gives "Level1G". Slot 10 would be "Level11G" but is renamed to the boss name below.
        gameSavedData.greenLevels = new GameSavedData.SAVED_LEVEL[NUM_OF_LEVELS_FOR_NINJA_TYPE];
        for (int i = 0; i < NUM_OF_LEVELS_FOR_NINJA_TYPE; i++)
        {
            gameSavedData.greenLevels[i].gotCollectable = false;
            gameSavedData.greenLevels[i].levelName = "Level" + (i + 1) + "G";
            gameSavedData.greenLevels[i].timeCompleted = "--.--";
            gameSavedData.greenLevels[i].timeCompletedWithoutCollectable = "--.--";
            gameSavedData.greenLevels[i].timeCompletedWithCollectable = "--.--";
            gameSavedData.greenLevels[i].attemptCount = 0;
            gameSavedData.greenLevels[i].secretCompleted = false;
        }
        //boss level specific information!
        gameSavedData.greenLevels[BOSS_LEVEL_INDEX].levelName = "LevelBOSSG";
        gameSavedData.greenLevels[BOSS_LEVEL_INDEX].timeCompleted = "--.--";
        gameSavedData.greenLevels[BOSS_LEVEL_INDEX].gotCollectable = false;
        gameSavedData.greenLevels[BOSS_LEVEL_INDEX].timeCompletedWithoutCollectable = "--.--";
        gameSavedData.greenLevels[BOSS_LEVEL_INDEX].timeCompletedWithCollectable = "--.--";
        gameSavedData.greenLevels[BOSS_LEVEL_INDEX].attemptCount = 0;
        gameSavedData.greenLevels[BOSS_LEVEL_INDEX].secretCompleted = false;


        // Purple levels use the letter "C" in their names, including the boss name "LevelBOSSC".
        gameSavedData.purpleLevels = new GameSavedData.SAVED_LEVEL[NUM_OF_LEVELS_FOR_NINJA_TYPE];
        for (int i = 0; i < NUM_OF_LEVELS_FOR_NINJA_TYPE; i++)
        {
            gameSavedData.purpleLevels[i].gotCollectable = false;
            gameSavedData.purpleLevels[i].levelName = "Level" + (i + 1) + "C";
            gameSavedData.purpleLevels[i].timeCompleted = "--.--";
            gameSavedData.purpleLevels[i].timeCompletedWithoutCollectable = "--.--";
            gameSavedData.purpleLevels[i].timeCompletedWithCollectable = "--.--";
            gameSavedData.purpleLevels[i].attemptCount = 0;
            gameSavedData.purpleLevels[i].secretCompleted = false;

        }
        //boss level specific information!
        gameSavedData.purpleLevels[BOSS_LEVEL_INDEX].levelName = "LevelBOSSC";
        gameSavedData.purpleLevels[BOSS_LEVEL_INDEX].timeCompleted = "--.--";
        gameSavedData.purpleLevels[BOSS_LEVEL_INDEX].gotCollectable = false;
        gameSavedData.purpleLevels[BOSS_LEVEL_INDEX].timeCompletedWithoutCollectable = "--.--";
        gameSavedData.purpleLevels[BOSS_LEVEL_INDEX].timeCompletedWithCollectable = "--.--";
        gameSavedData.purpleLevels[BOSS_LEVEL_INDEX].attemptCount = 0;
        gameSavedData.purpleLevels[BOSS_LEVEL_INDEX].secretCompleted = false;

        // Black levels use the letter "B", with the boss named "LevelBOSSB".
        gameSavedData.blackLevels = new GameSavedData.SAVED_LEVEL[NUM_OF_LEVELS_FOR_NINJA_TYPE];
        for (int i = 0; i < NUM_OF_LEVELS_FOR_NINJA_TYPE; i++)
        {
            gameSavedData.blackLevels[i].gotCollectable = false;
            gameSavedData.blackLevels[i].levelName = "Level" + (i + 1) + "B";
            gameSavedData.blackLevels[i].timeCompleted = "--.--";
            gameSavedData.blackLevels[i].timeCompletedWithoutCollectable = "--.--";
            gameSavedData.blackLevels[i].timeCompletedWithCollectable = "--.--";
            gameSavedData.blackLevels[i].attemptCount = 0;
            gameSavedData.blackLevels[i].secretCompleted = false;
        }
        //boss level specific information!
        gameSavedData.blackLevels[BOSS_LEVEL_INDEX].levelName = "LevelBOSSB";
        gameSavedData.blackLevels[BOSS_LEVEL_INDEX].timeCompleted = "--.--";
        gameSavedData.blackLevels[BOSS_LEVEL_INDEX].gotCollectable = false;
        gameSavedData.blackLevels[BOSS_LEVEL_INDEX].timeCompletedWithoutCollectable = "--.--";
        gameSavedData.blackLevels[BOSS_LEVEL_INDEX].timeCompletedWithCollectable = "--.--";
        gameSavedData.blackLevels[BOSS_LEVEL_INDEX].attemptCount = 0;
        gameSavedData.blackLevels[BOSS_LEVEL_INDEX].secretCompleted = false;
    }
}
