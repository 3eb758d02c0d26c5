/*
 * Converts a level's completion time into a letter grade and its sprite. A static table, built on
 * the first grade lookup, maps each scene name to three time limits. getTextFromTime checks those
 * limits in order to pick "A+", "A", "B" or "C". getSpriteForTime grades against the active
 * scene's name and turns that text into one of the four assigned sprites. The table is shared by
 * all instances, while Instance points at whichever component ran Awake last.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class LetterGradeManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so a manager that wakes later replaces an earlier one.
    /// </summary>
    public static LetterGradeManager Instance;

    public Sprite APlustSprite, Asprite, Bsprite, CSprite;

    /// <summary>
    /// Stays null until the first getTextFromTime call fills it; keys are scene names and must
    /// match them exactly.
    /// </summary>
    private static Dictionary<string, LevelTimes> levelsGrade;

    void Awake()
    {
        Instance = this;
    }

    //initialize dictionary with times for each grade - my time in seconds
    private static void InitializeArray()
    {
        // Capacity 33 matches the entries added below: ten numbered levels plus a BOSS level for
        // each of the G, C and B suffixes. Add throws on a repeated key, so a new level needs a
        // name not already in the table.
        levelsGrade = new Dictionary<string, LevelTimes>(33); //how many levels there are
        LevelTimes tempLevels = new LevelTimes(14, 16, 20);
        levelsGrade.Add("Level1G", tempLevels);
        tempLevels = new LevelTimes(17, 22, 27);
        levelsGrade.Add("Level2G", tempLevels);
        tempLevels = new LevelTimes(20, 25, 30);
        levelsGrade.Add("Level3G", tempLevels);
        tempLevels = new LevelTimes(14, 18, 22);
        levelsGrade.Add("Level4G", tempLevels);
        tempLevels = new LevelTimes(22, 27, 33);
        levelsGrade.Add("Level5G", tempLevels);
        tempLevels = new LevelTimes(21, 24, 26);
        levelsGrade.Add("Level6G", tempLevels);
        tempLevels = new LevelTimes(14, 17, 25);
        levelsGrade.Add("Level7G", tempLevels);
        tempLevels = new LevelTimes(16, 20, 24);
        levelsGrade.Add("Level8G", tempLevels);
        tempLevels = new LevelTimes(29, 33, 40);
        levelsGrade.Add("Level9G", tempLevels);
        tempLevels = new LevelTimes(17, 20, 25);
        levelsGrade.Add("Level10G", tempLevels);
        tempLevels = new LevelTimes(33, 36, 38);
        levelsGrade.Add("LevelBOSSG", tempLevels);
        tempLevels = new LevelTimes(13, 16, 20);
        levelsGrade.Add("Level1C", tempLevels);
        tempLevels = new LevelTimes(15, 19, 25);
        levelsGrade.Add("Level2C", tempLevels);
        tempLevels = new LevelTimes(27, 31, 38);
        levelsGrade.Add("Level3C", tempLevels);
        tempLevels = new LevelTimes(22, 26, 31);
        levelsGrade.Add("Level4C", tempLevels);
        tempLevels = new LevelTimes(16, 19, 25);
        levelsGrade.Add("Level5C", tempLevels);
        tempLevels = new LevelTimes(20, 25, 30);
        levelsGrade.Add("Level6C", tempLevels);
        tempLevels = new LevelTimes(14, 18, 25);
        levelsGrade.Add("Level7C", tempLevels);
        tempLevels = new LevelTimes(24, 30, 35);
        levelsGrade.Add("Level8C", tempLevels);
        tempLevels = new LevelTimes(20, 25, 30);
        levelsGrade.Add("Level9C", tempLevels);
        tempLevels = new LevelTimes(24, 30, 35);
        levelsGrade.Add("Level10C", tempLevels);
        tempLevels = new LevelTimes(50, 51, 52);
        levelsGrade.Add("LevelBOSSC", tempLevels);
        tempLevels = new LevelTimes(22, 25, 30);
        levelsGrade.Add("Level1B", tempLevels);
        tempLevels = new LevelTimes(19, 28, 35);
        levelsGrade.Add("Level2B", tempLevels);
        tempLevels = new LevelTimes(28, 33, 40);
        levelsGrade.Add("Level3B", tempLevels);
        tempLevels = new LevelTimes(18, 25, 30);
        levelsGrade.Add("Level4B", tempLevels);
        tempLevels = new LevelTimes(24, 30, 35);
        levelsGrade.Add("Level5B", tempLevels);
        tempLevels = new LevelTimes(29, 33, 40);
        levelsGrade.Add("Level6B", tempLevels);
        tempLevels = new LevelTimes(32, 38, 45);
        levelsGrade.Add("Level7B", tempLevels);
        tempLevels = new LevelTimes(35, 40, 45);
        levelsGrade.Add("Level8B", tempLevels);
        tempLevels = new LevelTimes(55, 60, 65);
        levelsGrade.Add("Level9B", tempLevels);
        tempLevels = new LevelTimes(24, 30, 35);
        levelsGrade.Add("Level10B", tempLevels);
        tempLevels = new LevelTimes(68, 75, 80);
        levelsGrade.Add("LevelBOSSB", tempLevels);
    }

    //returns a string based on a grade time and a level
    public string getTextFromTime(string sceneName, float time)
    {
        // The table is static, so it is built once and then reused by every instance and scene.
        if (levelsGrade == null)
        {
            InitializeArray();
        }
        if (levelsGrade.ContainsKey(sceneName))
        {
            LevelTimes tempLevel = levelsGrade[sceneName];
            // The limits are upper bounds, each inclusive, checked from smallest to largest. For
            // Level1G (14, 16, 20), a time of 15 fails 14 and passes 16, giving "A"; exactly 20
            // gives "B"; 20.5 falls through to "C". Each check relies on the one before it having
            // failed, so their order matters.
            if (time <= tempLevel.aPlusTime)
            {
                return "A+";
            }
            else if (time <= tempLevel.aTime)
            {
                return "A";
            }
            else if (time <= tempLevel.bTime)
            {
                return "B";
            }
            else
            {
                return "C";
            }
        }
        else
        {
            //shouldn't happen..
            return string.Empty;
        }
    }

    //get sprite based on the scene and time
    public Sprite getSpriteForTime(float time)
    {
        // Grades against the currently active scene, so a grade comes back only while a scene
        // whose name is a table key is loaded.
        string levelName = SceneManager.GetActiveScene().name;
        string textResult = getTextFromTime(levelName, time);
        if (textResult == "A+")
        {
            return APlustSprite;
        }
        else if (textResult == "A")
        {
            return Asprite;
        }
        else if (textResult == "B")
        {
            return Bsprite;
        }
        else if (textResult == "C")
        {
            return CSprite;
        }
        else
        {
            // Reached when the scene has no table entry, because getTextFromTime then returns
            // string.Empty.
            return null;
        }
    }

    //class to store in dictionary with the grade times
    public class LevelTimes
    {
        /// <summary>
        /// Upper time limits for A+, A and B; any time above bTime grades as C. Every entry in the
        /// table lists them in ascending order.
        /// </summary>
        public float aPlusTime, aTime, bTime;

        public LevelTimes(float aPlusTime, float aTime, float bTime)
        {
            this.aPlusTime = aPlusTime;
            this.aTime = aTime;
            this.bTime = bTime;
        }
    }
}
