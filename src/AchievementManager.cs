/// <summary>
/// Achievements are kept only in the save data (GameSavedData.achievements), indexed by ACHIEVEMENTS.
/// They reach the file with the next save.
/// </summary>
public static class AchievementManager
{
    //SecretColliderController casts an inspector int to this, keep the order
    public enum ACHIEVEMENTS
    {
        TEN_ATTEMPTS_ON_A_SINGLE_LEVEL,
        TWENTY_FIVE_ATTEMPTS_ON_A_SINGLE_LEVEL,
        KILL_YOURSELF_WITH_OWN_WEAPON
    };

    public static void setAchievementCompleted(ACHIEVEMENTS achievement)
    {
        GameSavedManager.Instance.getGameSavedData().achievements[(int)achievement] = true;
    }
}
