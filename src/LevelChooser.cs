/*
 * Holds static tables that map scene names to display names for three worlds and their lobbies.
 * Helpers built on them classify scenes, find a scene's lobby, count completed levels and read
 * level numbers out of display names. InitializeArrays fills the tables once, and every lookup
 * reads them, so it has to run before any lookup is used. The boss-unlock check reads each world's
 * saved levels through GameSavedManager.
 */
using UnityEngine;
using System.Collections.Generic;
public class LevelChooser : MonoBehaviour
{
	public static string[] LOBBY_LEVELS = {"ZLevelGLobby", "ZLevelCLobby", "ZLevelBLobby"};
	public static string[] LOBBY_LEVELS_DN = {"World1", "World2", "World3"};
	public const string LOBBY_GREEN =  "ZLevelGLobby";
	public const string LOBBY_PURPLE = "ZLevelCLobby";
	public const string LOBBY_BLACK =  "ZLevelBLobby";

	public static string levelOne;
	public static string secretNinjaUnlockSceneName;
	public static string secretDemoLevelName;
	public static string secretDemoLevelDisplayName;
	/// <summary>
	/// Created only inside InitializeArrays when GameModeManager.IS_DEMO is set; otherwise it stays
	/// null.
	/// </summary>
	static Dictionary<string, string> demoLevelsDict;

	static Dictionary<string, string> greenLevelsDict = new Dictionary<string, string>();
	static Dictionary<string, string> purpleLevelsDict = new Dictionary<string, string>();
	static Dictionary<string, string> blackLevelsDict = new Dictionary<string, string>();
	static Dictionary<string, string> levelNamesDict = new Dictionary<string, string>();
	static Dictionary<string, string> lobbyLevelsDict = new Dictionary<string, string>();
	static List<string> listOfLevels = new List<string>();
	/// <summary>
	/// Guards InitializeArrays, so a second call does not add the same keys again, which
	/// Dictionary.Add would reject with an exception.
	/// </summary>
	static bool arraysInitialized = false;

	public static void InitializeArrays()
	{
		if(arraysInitialized)
		{
			return;
		}

		arraysInitialized = true;

		lobbyLevelsDict.Add(LOBBY_BLACK,"World 3");
		lobbyLevelsDict.Add(LOBBY_PURPLE,"World 2");
		lobbyLevelsDict.Add(LOBBY_GREEN,"World 1");


		greenLevelsDict.Add("Level1G", "1 Tutorial");
		greenLevelsDict.Add("Level2G", "2 Rainy Saws");
		greenLevelsDict.Add("Level3G", "3 Spin To Win");
		greenLevelsDict.Add("Level4G", "4 Mixed Up");
		greenLevelsDict.Add("Level5G", "5 Rock King");
		greenLevelsDict.Add("Level6G", "6 Cave Run");
		greenLevelsDict.Add("Level7G", "7 Explosive");
		greenLevelsDict.Add("Level8G", "8 Crank It Up");
		greenLevelsDict.Add("Level9G", "9 Cave Saw");
		greenLevelsDict.Add("Level10G", "10 Up Down Up");
		greenLevelsDict.Add("BossScene1", "BossScene1");
		greenLevelsDict.Add("LevelBOSSG", "Boss 1");
		
		purpleLevelsDict.Add("Level1C", "11 City Smash");
		purpleLevelsDict.Add("Level2C", "12 City Run");
		purpleLevelsDict.Add("Level3C", "13 Lazer Factory");
		purpleLevelsDict.Add("Level4C", "14 Forbackward");
		purpleLevelsDict.Add("Level5C", "15 Burning Fan");
		purpleLevelsDict.Add("Level6C", "16 City Fan Jam");
		purpleLevelsDict.Add("Level7C", "17 Float City");
		purpleLevelsDict.Add("Level8C", "18 Mock Block");
		purpleLevelsDict.Add("Level9C", "19 We Can Fix It");
		purpleLevelsDict.Add("Level10C", "20 Suicide City");
		purpleLevelsDict.Add("BossScene2", "BossScene2");
		purpleLevelsDict.Add("LevelBOSSC", "Boss 2");

		blackLevelsDict.Add("Level1B", "21 Poof 2 Win");
		blackLevelsDict.Add("Level2B", "22 Mortal Portal");
		blackLevelsDict.Add("Level3B", "23 Tornado Jump");
		blackLevelsDict.Add("Level4B", "24 Desert Sword");
		blackLevelsDict.Add("Level5B", "25 Blood Cloud");
		blackLevelsDict.Add("Level6B", "26 Fall Colors");
		blackLevelsDict.Add("Level7B", "27 Stay On");
		blackLevelsDict.Add("Level8B", "28 Boxed In");
		blackLevelsDict.Add("Level9B", "29 Rise Up");
		blackLevelsDict.Add("Level10B", "30 Almost There");
		blackLevelsDict.Add("BossScene3", "BossScene3");
		blackLevelsDict.Add("LevelBOSSB", "Boss 3");
		blackLevelsDict.Add("SecretEndScene", "Unknown");

		// Builds the reverse map from display name to scene name. Display names must be unique
		// across all three worlds, or Add throws.
		foreach(string key in greenLevelsDict.Keys)
		{
			levelNamesDict.Add(greenLevelsDict[key], key);
		}
		
		foreach(string key in purpleLevelsDict.Keys)
		{
			levelNamesDict.Add(purpleLevelsDict[key], key);
		}
		
		foreach(string key in blackLevelsDict.Keys)
		{
			levelNamesDict.Add(blackLevelsDict[key], key);
		}

		// Collects the display names of playable levels. Any name containing "scene" in any case
		// is skipped, which drops the BossScene1-3 entries whose display names repeat their scene
		// names.
		foreach(string value in greenLevelsDict.Values)
		{
			if(!value.ToLower().Contains("scene"))
			{
				listOfLevels.Add(value);
			}
		}

		foreach(string value in purpleLevelsDict.Values)
		{
			if(!value.ToLower().Contains("scene"))
			{
				listOfLevels.Add(value);
			}
		}
		
		foreach(string value in blackLevelsDict.Values)
		{
			// The extra "unknown" test drops SecretEndScene, whose display name is "Unknown".
			if(!value.ToLower().Contains("scene") && !value.ToLower().Contains("unknown"))
			{
				listOfLevels.Add(value);
			}
		}

		if(GameModeManager.IS_DEMO)
		{
			demoLevelsDict = new Dictionary<string, string>();
			demoLevelsDict.Add("Level1G", "1 Tutorial");
			demoLevelsDict.Add("Level2G", "2 Rainy Saws");
			demoLevelsDict.Add("Level3G", "3 Spin To Win");
			demoLevelsDict.Add("Level4G", "4 Mixed Up");
			demoLevelsDict.Add("Level5G", "5 Rock King");
			demoLevelsDict.Add("Level6G", "6 Cave Run");

			secretDemoLevelName = "Level7G";
			secretDemoLevelDisplayName = "7 Explosive";
		}


		levelOne = "Level1G";
		secretNinjaUnlockSceneName = "LevelBOSSB";
	}

	/// <summary>
	/// Matches the three BossScene scenes and the three LevelBOSS stages by exact, case-sensitive
	/// name.
	/// </summary>
	public static bool isBossLevel(string lvlName)
	{
		if(lvlName == "BossScene1" || lvlName == "BossScene2" 
		   || lvlName == "BossScene3" || lvlName == "LevelBOSSG"
		   || lvlName == "LevelBOSSC" || lvlName == "LevelBOSSB")
		{
			return true;
		}

		return false;
	}

	public static bool isLobbyScene(string lvlName)
	{
		return lobbyLevelsDict.ContainsKey(lvlName);
	}

	/// <summary>
	/// Lobby scene names are not keys of these tables, so a lobby name or any unknown name logs a
	/// warning and falls back to the green lobby.
	/// </summary>
	public static string getLobbyForScene(string lvlName)
	{
		if(greenLevelsDict != null && greenLevelsDict.ContainsKey(lvlName))
		{
			return LOBBY_GREEN;
		}
		else if(purpleLevelsDict != null && purpleLevelsDict.ContainsKey(lvlName))
		{
			return LOBBY_PURPLE;
		}
		else if(blackLevelsDict != null && blackLevelsDict.ContainsKey(lvlName))
		{
			return LOBBY_BLACK;
		}

		Debug.LogWarning("Couldn't find level:"+lvlName);
		return LOBBY_GREEN;
	}

	/// <summary>
	/// Needs demo mode and an earlier InitializeArrays call, since demoLevelsDict is created only
	/// then.
	/// </summary>
	public static bool isDemoLevel(string lvlName)
	{
		return demoLevelsDict.ContainsKey(lvlName);
	}

	/// <summary>
	/// Resets levelsCompleted, then counts the chosen world's saved levels that report completion,
	/// leaving out that world's LevelBOSS stage; a count of nine or more allows the boss. For
	/// example, nine of the ten numbered green levels done gives 9 and true. Any other ninja type
	/// leaves the count at 0 and returns false.
	/// </summary>
	public static bool checkIfAllowedToBeatBossLevel(GameModeManager.NINJA_TYPE type, ref int levelsCompleted)
	{
		levelsCompleted = 0;
		if(type == GameModeManager.NINJA_TYPE.GREEN_NINJA)
		{
			foreach(GameSavedData.SAVED_LEVEL levelData in GameSavedManager.Instance.getGameSavedData().greenLevels)
			{
				if(levelData.levelCompleted() && levelData.levelName != "LevelBOSSG")
				{
					levelsCompleted++;
				}
			}

		}
		else if(type == GameModeManager.NINJA_TYPE.PURPLE_NINJA)
		{
			foreach(GameSavedData.SAVED_LEVEL levelData in GameSavedManager.Instance.getGameSavedData().purpleLevels)
			{
				if(levelData.levelCompleted() && levelData.levelName != "LevelBOSSC")
				{
					levelsCompleted++;
				}
			}
		}
		else if(type == GameModeManager.NINJA_TYPE.BLACK_NINJA)
		{
			foreach(GameSavedData.SAVED_LEVEL levelData in GameSavedManager.Instance.getGameSavedData().blackLevels)
			{
				if(levelData.levelCompleted() && levelData.levelName != "LevelBOSSB")
				{
					levelsCompleted++;
				}
			}
		}

		if(levelsCompleted >= 9)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Inverse of GetDisplayNameForLevel for world levels only; lobby display names and unknown
	/// names give an empty string.
	/// </summary>
	public static string getLevelForDisplayName(string displayName)
	{
		if(levelNamesDict.ContainsKey(displayName))
		{
			return levelNamesDict[displayName]; 
		}

		return string.Empty;
	}

	/// <summary>
	/// Returns the shared list itself, so changes a caller makes are seen by every later caller.
	/// </summary>
	public static List<string> getLevelsInOrder()
	{
		return listOfLevels;
	}

	/// <summary>
	/// Checks lobbies first, then the three worlds; an unknown name gives an empty string.
	/// </summary>
	public static string GetDisplayNameForLevel(string lvlName)
	{
		if(lobbyLevelsDict.ContainsKey(lvlName))
		{
			return lobbyLevelsDict[lvlName];
		}
		else if(greenLevelsDict.ContainsKey(lvlName))
		{
			return greenLevelsDict[lvlName];
		}
		else if(purpleLevelsDict.ContainsKey(lvlName))
		{
			return purpleLevelsDict[lvlName];
		}
		else if(blackLevelsDict.ContainsKey(lvlName))
		{
			return blackLevelsDict[lvlName];
		}

		return string.Empty;
	}

	/// <summary>
	/// Reads the leading number of the display name, trying two characters first and then one. "10
	/// Up Down Up" gives 10. "1 Tutorial" gives 1 at the first test, because int parsing accepts
	/// the trailing space. "Boss 1", a lobby name or an unknown scene gives 0.
	/// </summary>
	public static int getNumberForLevelName(string name)
	{
		string displayName = GetDisplayNameForLevel(name);
		int val;
		if(displayName.Length >= 2 && int.TryParse(displayName.Substring(0,2), out val))
		{
			return int.Parse(displayName.Substring(0,2));
		}
		else if(displayName.Length >= 1 && int.TryParse(displayName[0].ToString(), out val))
		{
			return int.Parse(displayName[0].ToString());
		}

		return 0;
	}
}
