/*
 * Checks finer game rules: end-of-level payout and best scores, unsaved in-level settings, weapon
 * wrap-around and quality cycling, the exit door prompt on each level, flashlight flicker, and the
 * stairway level's stages. Most tests enter a level through Play.Level, which does a first launch,
 * loads the scene and clicks past the briefing. They then set GameGlobals, PlayerPrefs or
 * component fields directly to build a case, and advance time with wait commands before reading
 * the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainGameRules
{
    [Fact]
    public void CompletionPaysWithTheTimeFlooredAtOneSecondTimesCashDouble()
    {
        Play.Level(1);
        PlayerPrefs.SetInt("CashDouble", 2);
        // The item is picked up first, and the door is only faced, not used, so the timer can
        // still be overwritten.
        Play.Do("face Item", "press Interact", "face ExitDoor");
        // 0.45 s is set just before the door, so the time row shows the one-second floor, 1.
        GameGlobals.gameTime = 0.45f;
        Play.Do("press Interact", "wait 0.1");
        Assert.Equal(new[] { "0", "1", "204", "243", "243" }, Play.Rows("LevelCompleted"));
        // The third row's 204 is exactly what lands in PlayerPrefs Cash.
        Assert.Equal(204, PlayerPrefs.GetInt("Cash"));
    }

    [Fact]
    public void GameOverWinsOverGameEnd()
    {
        Play.Level(1);
        // With both flags set on the same frame, the failed screen shows, the completed one
        // doesn't, and level 2 stays locked.
        GameGlobals.gameOver = GameGlobals.gameEnd = true;
        Play.Do("wait 0.1");
        Assert.True(Play.Shown("MainCanvas/LevelFailed"));
        Assert.False(Play.Shown("MainCanvas/LevelCompleted"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level2"));
    }

    [Fact]
    public void BestScoreIsKeptUnlessBeatenOnBothEndScreens()
    {
        Play.Level(1);
        // A stored best of 1000 survives a completion, and the last row shows it.
        PlayerPrefs.SetInt("Score1", 1000);
        Play.Do("face Item", "press Interact", "face ExitDoor", "press Interact", "wait 0.1");
        Assert.Equal("1000", Play.Text("MainCanvas/LevelCompleted/Container/lastRow/content"));
        Play.Level(1);
        PlayerPrefs.SetInt("Score1", 30);
        // The second run ends through hit 100 with a current score of 20, under the stored 30,
        // which is kept.
        Play.Get<ScoreManagement>("GameManager").currentScore = 20;
        Play.Do("hit 100", "wait 0.1");
        Assert.Equal(30, PlayerPrefs.GetInt("Score1"));
    }

    [Fact]
    public void BackFromLevelSettingsDropsUnsavedValues()
    {
        Play.Level(1);
        // The pause menu reuses the settings screen. Audio and sensitivity are changed, then
        // dropped by Back.
        Play.Do("click MainCanvas/HUD/Pause", "click MainCanvas/PauseMenu/Panel/Options", "click MainCanvas/Settings/Container/AudioSettings/Button",
            "set MainCanvas/Settings/Container/Sensitivity/Slider 0.9", "click MainCanvas/Settings/Back", "click MainCanvas/PauseMenu/Panel/Options");
        Assert.Equal(0, PlayerPrefs.GetInt("audio"));
        // The slider reads 0 again, the fresh install's sensitivity, not the unsaved 0.9.
        Assert.Equal(0f, Play.Get<UnityEngine.UI.Slider>("MainCanvas/Settings/Container/Sensitivity/Slider").value);
        Assert.Equal("Off", Play.Text("MainCanvas/Settings/Container/AudioSettings/Button/Text"));
    }
}

public class MainMenuManagerRules
{
    [Fact]
    public void WeaponIndexWrapsBothWays()
    {
        Play.FirstLaunch();
        // Prev from the first melee weapon wraps to the last, Machete, and Next wraps back to
        // Knife.
        Play.Do("click MainCanvas/MainMenu/Play", "click MainCanvas/MeleeWeaponSelect/Prev");
        Assert.True(Play.Shown("Machete"));
        Assert.False(Play.Shown("Knife"));
        Play.Do("click MainCanvas/MeleeWeaponSelect/Next");
        Assert.True(Play.Shown("Knife"));
    }

    [Fact]
    public void QualityCyclesZeroToThreeWithFxaaAndFilterOnlyAtThree()
    {
        const string gfx = "click MainCanvas/Settings/Container/GFXSettings/Button";
        Play.FirstLaunch();
        Play.Do("click MainCanvas/MainMenu/Settings");
        // From Low, seven clicks run Medium, High, Very High, then wrap to Low and climb again,
        // ending on Very High (3).
        foreach (string label in new[] { "Medium", "High", "Very High", "Low", "Medium", "High", "Very High" })
        {
            Play.Do(gfx);
            Assert.Equal(label, Play.Text("MainCanvas/Settings/Container/GFXSettings/Button/Text"));
        }
        Play.Do("click MainCanvas/Settings/Save");
        Assert.True(Play.Get<FXAA>("MainCamera").enabled);
        Assert.Equal((3, 1), (QualitySettings.GetQualityLevel(), PlayerPrefs.GetInt("filter")));
        Engine.LoadScene(1);
        // One frame runs after loading so the check sees the player camera after the level's first
        // update.
        Engine.Frame(Program.FrameSeconds);
        Assert.NotNull(Play.Get<FXAA>("Player/MainCamera"));
        // Restarting keeps quality 3, so a single click wraps it to 0, and Save turns FXAA off and
        // stores filter 0.
        Program.Start();
        Play.Do("click MainCanvas/MainMenu/Settings", gfx, "click MainCanvas/Settings/Save");
        Assert.False(Play.Get<FXAA>("MainCamera").enabled);
        Assert.Equal((0, 0), (QualitySettings.GetQualityLevel(), PlayerPrefs.GetInt("filter")));
        Engine.LoadScene(1);
        Engine.Frame(Program.FrameSeconds);
        Assert.Null(Play.Get<FXAA>("Player/MainCamera"));
    }
}

public class PlayerRayAndDoorRules
{
    [Fact]
    public void ExitPromptNamesWhatEachLevelTypeStillNeeds()
    {
        string[] prompts = { "Find the flashlight first.", "Find the battery first.", "Locked. Find the key.", "Find the medicine first.", "Enter the code", "Open" };
        // Each of levels 1 to 5 names what it still needs at the exit door, and level 6 only says
        // Open.
        for (int level = 1; level <= 6; level++)
        {
            Play.Level(level);
            Play.Do("face ExitDoor");
            Assert.Equal(prompts[level - 1], Play.Text("MainCanvas/Interact/Text"));
        }
        // The loop ends inside level 6, whose door opens straight into completion.
        Play.Do("press Interact", "wait 0.1");
        Assert.True(Play.Shown("MainCanvas/LevelCompleted"));
    }
}

public class FlashlightRules
{
    [Fact]
    public void SmallSwingsAreCutByChargeAndAboveOneTheLightIsSteady()
    {
        Play.Level(3);
        Play.Do("press Flashlight");
        Flashlight flashlight = GameGlobals.flashlight.GetComponent<Flashlight>();
        Light light = GameGlobals.flashlight.GetComponent<Light>();
        var swings = new List<float>();
        for (int i = 0; i < 300; i++)
        {
            // The charge is reset every step, so every sample is taken at 0.5, and the ratio to
            // 0.5 shows the flicker.
            flashlight.batteryPower = 0.5f;
            Play.Do("wait 0.03");
            swings.Add(Math.Abs(light.intensity / 0.5f - 1f));
        }
        // Each sample is either at the charge exactly or off by at least 0.2249, and at least one
        // flicker must occur in 300 samples.
        Assert.All(swings, s => Assert.True(s < 1e-5f || s >= 0.2249f));
        Assert.Contains(swings, s => s > 0.2249f);
        // Above a charge of 1, the intensity holds at 1 for all 100 steps.
        flashlight.batteryPower = 2f;
        for (int i = 0; i < 100; i++)
        {
            Play.Do("wait 0.03");
            Assert.Equal(1f, light.intensity);
        }
    }
}

public class LevelRules
{
    [Fact]
    public void AStageCountsOnlyWhenItsScareMarkerIsReachedBeforeItsMiddle()
    {
        Play.Level(6);
        Level stairway = Play.Get<Level>("Stairway");
        // Reaching the middle marker first does nothing. Only scare, then middle, advances the
        // stage to 1.
        Play.Walk(stairway.refPosMiddle[0]);
        Assert.Equal(0, stairway.currentStage);
        Play.Walk(stairway.refPosScare[0]);
        Play.Walk(stairway.refPosMiddle[0]);
        Assert.Equal(1, stairway.currentStage);
    }

    [Fact]
    public void TheScareStageFallsFromFiveToEight()
    {
        var stages = new HashSet<int>();
        for (int seed = 0; seed < 40; seed++)
        {
            // Seeding before each load makes the level's random pick depend on the seed. Across 40
            // seeds, the values seen must be exactly 5 through 8.
            UnityEngine.Random.InitState(seed);
            Engine.LoadScene(6);
            stages.Add(Play.Get<Level>("Stairway").scareStage);
        }
        Assert.Equal(new[] { 5, 6, 7, 8 }, stages.OrderBy(s => s));
    }
}
