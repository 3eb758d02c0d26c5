/*
 * Before base.Start runs, builds the inherited text from one level's saved data: either a time
 * label or a letter grade that LetterGradeManager derives from the best time. An "ERROR" time is
 * shown as it is, or as a "--" grade. An uncompleted level shows its stored time, or "--" as its
 * grade.
 */
using UnityEngine;
#pragma warning disable 0618
public class TimeForLevel : ConvertTextToSprite
{
	public string levelToGetInfoFrom;
	public bool isGradeForLevel;

	ConvertTextToSprite ctts;

	protected override void Start ()
	{
		GameSavedData.SAVED_LEVEL saveInfo = GameSavedManager.Instance.getLevelInfo(levelToGetInfoFrom,GameManager.Instance.spawnType);
		if(saveInfo.timeCompleted == "ERROR")
		{
			if(!isGradeForLevel)
			{
				text = "T:"+saveInfo.timeCompleted;
			}
			else
			{
				text = "Grade:--";
			}
		}
		else
		{
			if(!isGradeForLevel)
			{
				if(saveInfo.levelCompleted())
				{
					text = "T:"+saveInfo.getBestTime();
				}
				else
				{
					text = "T:"+saveInfo.timeCompleted;
				}
			}
			else
			{
				if(saveInfo.levelCompleted())
				{ 
					float bestTime = float.Parse(saveInfo.getBestTime());
					text = "Grade:" + LetterGradeManager.Instance.getTextFromTime(levelToGetInfoFrom, bestTime);
				}
				else
				{
					text = "Grade:--";
				}
			}
		}

		base.Start();
	}
}
