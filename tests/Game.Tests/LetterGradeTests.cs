/*
 * Checks LetterGradeManager's time-to-sprite mapping for the active level, at the exact limits and
 * just past the last one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LetterGradeTests : GameTest
{
    [Fact]
    public void GradesTheActiveLevelsTimeAgainstItsLimits()
    {
        SceneManager.LoadScene("Level1G");
        Engine.Step();

        GameObject go = new GameObject("LetterGradeManager");
        // The object stays inactive while the four sprites are assigned, so the manager starts
        // with them set.
        go.SetActive(false);
        LetterGradeManager grades = go.AddComponent<LetterGradeManager>();
        grades.APlustSprite = new Sprite();
        grades.Asprite = new Sprite();
        grades.Bsprite = new Sprite();
        grades.CSprite = new Sprite();
        go.SetActive(true);
        Engine.Step();

        // Level1G's limits are 14, 16 and 20 seconds, each inclusive.
        Assert.Same(grades.APlustSprite, grades.getSpriteForTime(14f));
        Assert.Same(grades.Asprite, grades.getSpriteForTime(16f));
        Assert.Same(grades.Bsprite, grades.getSpriteForTime(20f));
        // 20.01 is just past the last inclusive limit of 20 s, so it falls to the C sprite.
        Assert.Same(grades.CSprite, grades.getSpriteForTime(20.01f));
        Assert.Equal(string.Empty, grades.getTextFromTime("NoSuchLevel", 1f));
    }
}
