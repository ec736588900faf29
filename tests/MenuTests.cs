/*
 * Drives the main menu from a fresh install through the Play helper, which runs each command
 * string through Program.Run, and checks the labels, dialogs, PlayerPrefs values and engine state
 * the player would meet. Each test begins with Play.Launch or Play.FirstLaunch, and both wipe
 * PlayerPrefs and restart the program, so no test depends on prefs saved by another. The tests
 * still share engine statics such as AudioListener, QualitySettings and Engine.quitCalled, which
 * is why the assembly turns off parallel test runs. Where a test needs saved state, it seeds
 * PlayerPrefs and calls Program.Start again without wiping.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    // Buys and selects the free weapon of each picker and goes on to the level list.
    static readonly string[] ToLevels = {
        "click MainCanvas/MainMenu/Play", "click MainCanvas/MeleeWeaponSelect/Unlock", "click MainCanvas/WarningCont/Yes",
        "click MainCanvas/MeleeWeaponSelect/Select", "click MainCanvas/MeleeWeaponSelect/Play", "click MainCanvas/GunWeaponSelect/Unlock",
        "click MainCanvas/WarningCont/Yes", "click MainCanvas/GunWeaponSelect/Select", "click MainCanvas/GunWeaponSelect/Play"
    };

    [Fact]
    public void M1_FirstLaunchAsksTheLanguageAndRemembersIt()
    {
        // Launch wipes the prefs, so the language picker comes up in place of the main menu.
        Play.Launch();
        Assert.True(Play.Shown("MainCanvas/Languages"));
        Assert.False(Play.Shown("MainCanvas/MainMenu"));
        // The pick relabels the menu at once, without any save step.
        Play.Do("click MainCanvas/Languages/Turkish");
        Assert.Equal("Oyna", Play.Text("MainCanvas/MainMenu/Play/Text"));
        Assert.Equal("Çıkış", Play.Text("MainCanvas/MainMenu/Exit/Text"));
        // Restarting without Play.Launch keeps PlayerPrefs, so a skipped picker and Turkish labels
        // prove the language was stored.
        Program.Start();
        Assert.False(Play.Shown("MainCanvas/Languages"));
        Assert.Equal("Oyna", Play.Text("MainCanvas/MainMenu/Play/Text"));
    }

    /// <summary>
    /// The settings buttons only change labels until Save, and Back throws those changes away.
    /// </summary>
    [Fact]
    public void M2_SettingsSaveAppliesAndStoresWhileBackDrops()
    {
        const string container = "click MainCanvas/Settings/Container/";
        Play.FirstLaunch();
        // Starting from the English default, each click moves its setting one step: audio goes
        // from off to on, graphics from low to medium, and the language to Turkish.
        Play.Do("click MainCanvas/MainMenu/Settings", container + "AudioSettings/Button", container + "GFXSettings/Button",
            container + "LangSettings/Button", "set MainCanvas/Settings/Container/Sensitivity/Slider 0.7");
        Assert.Equal("Açık", Play.Text("MainCanvas/Settings/Container/AudioSettings/Button/Text"));
        Assert.Equal("Orta", Play.Text("MainCanvas/Settings/Container/GFXSettings/Button/Text"));
        Assert.Equal("Kaydet", Play.Text("MainCanvas/Settings/Save/Text"));
        Assert.Equal(0f, AudioListener.volume);
        Play.Do("click MainCanvas/Settings/Save");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        // After Save, audio, graphics and language are all stored as 1, and the slider's 0.7 is
        // stored as the sensitivity.
        Assert.Equal((1, 1, 1, 0.7f), (PlayerPrefs.GetInt("audio"), PlayerPrefs.GetInt("gfx"), PlayerPrefs.GetInt("lang"), PlayerPrefs.GetFloat("sensitivity")));
        // The second round turns audio back, turns the language back and moves the slider to 0.2,
        // then leaves through Back.
        Play.Do("click MainCanvas/MainMenu/Settings", container + "AudioSettings/Button", container + "LangSettings/Button",
            "set MainCanvas/Settings/Container/Sensitivity/Slider 0.2", "click MainCanvas/Settings/Back");
        // The menu is still Turkish, so Back dropped the language change.
        Assert.Equal("Oyna", Play.Text("MainCanvas/MainMenu/Play/Text"));
        Play.Do("click MainCanvas/MainMenu/Settings");
        // Reopening the screen loads the stored values, not the ones left behind by Back.
        Assert.Equal("Açık", Play.Text("MainCanvas/Settings/Container/AudioSettings/Button/Text"));
        Assert.Equal("Türkçe", Play.Text("MainCanvas/Settings/Container/LangSettings/Button/Text"));
        Play.Do("click MainCanvas/Settings/Save");
        // Saving now writes 0.7, not the discarded 0.2.
        Assert.Equal((1, 0.7f), (PlayerPrefs.GetInt("audio"), PlayerPrefs.GetFloat("sensitivity")));
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void M3_WeaponPickersShowLockStatsSelectionAndGoOnAndBack()
    {
        Play.FirstLaunch();
        Play.Do("click MainCanvas/MainMenu/Play");
        Assert.True(Play.Shown("Knife"));
        Assert.True(Play.Shown("MainCanvas/MeleeWeaponSelect/Lock"));
        // With nothing bought yet, the Lock overlay is up and the Play button is hidden.
        Assert.False(Play.Shown("MainCanvas/MeleeWeaponSelect/Play"));
        Play.Do("click MainCanvas/MeleeWeaponSelect/Next");
        Assert.Equal("Damage: 30", Play.Text("MainCanvas/MeleeWeaponSelect/Damage"));
        // Prev from the second weapon returns to Knife, which is then bought through the confirm
        // dialog.
        Play.Do("click MainCanvas/MeleeWeaponSelect/Prev", "click MainCanvas/MeleeWeaponSelect/Unlock", "click MainCanvas/WarningCont/Yes");
        Assert.False(Play.Shown("MainCanvas/MeleeWeaponSelect/Lock"));
        Play.Do("click MainCanvas/MeleeWeaponSelect/Select");
        Assert.Equal("Selected", Play.Text("MainCanvas/MeleeWeaponSelect/Selected"));
        // The key uses the picker's index, 0 for Knife.
        Assert.Equal(1, PlayerPrefs.GetInt("melee0Selected"));
        Play.Do("click MainCanvas/MeleeWeaponSelect/Play");
        Assert.True(Play.Shown("Pistol"));
        Assert.Equal("Ammo: 30 x 3", Play.Text("MainCanvas/GunWeaponSelect/Ammo"));
        // Back from the gun picker returns to the melee picker, and Back there returns to the main
        // menu and hides the weapon model.
        Play.Do("click MainCanvas/GunWeaponSelect/Back");
        Assert.True(Play.Shown("Knife"));
        Play.Do("click MainCanvas/MeleeWeaponSelect/Back");
        Assert.True(Play.Shown("MainCanvas/MainMenu"));
        Assert.False(Play.Shown("Knife"));
    }

    [Fact]
    public void M4_BuyingNeedsTheCashAndConfirmsThePrice()
    {
        Play.FirstLaunch();
        // A fresh install lacks the 500 cash this weapon costs, so the WarningNot dialog names the
        // price.
        Play.Do("click MainCanvas/MainMenu/Play", "click MainCanvas/MeleeWeaponSelect/Next", "click MainCanvas/MeleeWeaponSelect/Unlock");
        Assert.Equal("Not enough cash. Price: 500 Cash", Play.Text("MainCanvas/WarningNot/Content"));
        Play.Do("click MainCanvas/WarningNot/Back");
        // Cash is written straight into PlayerPrefs, and the next Unlock click reads it, so the
        // confirm dialog appears instead.
        PlayerPrefs.SetInt("Cash", 600);
        Play.Do("click MainCanvas/MeleeWeaponSelect/Unlock");
        Assert.Equal("Buy this weapon? Price: 500 Cash", Play.Text("MainCanvas/WarningCont/Content"));
        Play.Do("click MainCanvas/WarningCont/Yes");
        // 600 − 500 = 100 left, shown in the menu, with the unlock stored under melee1Unlock.
        Assert.Equal("100", Play.Text("MainCanvas/Cash/cashValue"));
        Assert.Equal(1, PlayerPrefs.GetInt("melee1Unlock"));
        Assert.True(Play.Shown("MainCanvas/MeleeWeaponSelect/Select"));
    }

    [Fact]
    public void M5_LevelListShowsNamesBestScoresLocksAndTotals()
    {
        Play.FirstLaunch();
        // Prefs are seeded before Program.Start so the restarted menu reads them.
        PlayerPrefs.SetInt("Score1", 540);
        PlayerPrefs.SetInt("Level2", 1);
        PlayerPrefs.SetInt("Score2", 60);
        PlayerPrefs.SetInt("Cash", 300);
        Program.Start();
        // Cash stays 300 after ToLevels, so the free weapons cost nothing.
        Play.Do(ToLevels);
        Assert.Equal("Level 2", Play.Text("MainCanvas/Levels/Level2/LevelButton/Text"));
        Assert.Equal("Best score 540", Play.Text("MainCanvas/Levels/Level1/Text"));
        // The total is the sum of the stored best scores: 540 + 60 = 600.
        Assert.Equal("Total score: 600", Play.Text("MainCanvas/Cash/totalScore"));
        Assert.Equal("300", Play.Text("MainCanvas/Cash/cashValue"));
        // Level3 has no unlock key, so clicking it leaves the active scene at 0, while Level2,
        // unlocked above, loads scene 2.
        Play.Do("click MainCanvas/Levels/Level3/LevelButton", "wait 0.2");
        Assert.Equal(0, Play.Scene);
        Play.Do("click MainCanvas/Levels/Level2/LevelButton", "wait 0.2");
        Assert.Equal(2, Play.Scene);
    }

    [Fact]
    public void M6_ALevelLoadsBehindTheLoadingBar()
    {
        Play.FirstLaunch();
        Play.Do(ToLevels);
        Play.Do("click MainCanvas/Levels/Level1/LevelButton");
        Assert.False(Play.Shown("MainCanvas/Levels"));
        Assert.Equal("Loading...", Play.Text("MainCanvas/Loading/Loading"));
        // After 0.07 s the bar reads 0.6 to three decimals, and after a second 0.07 s scene 1 is
        // active.
        Play.Do("wait 0.07");
        Assert.Equal(0.6f, Play.Get<Slider>("MainCanvas/Loading/Slider").value, 3);
        Play.Do("wait 0.07");
        Assert.Equal(1, Play.Scene);
    }

    [Fact]
    public void M7_QuitAsksFirstAndSocialButtonsOpenTheirPages()
    {
        Play.FirstLaunch();
        Play.Do("click MainCanvas/SocialButtons/Twitter");
        // Launch points the console at a fresh writer, so Heard counts exactly one open line for
        // the click.
        Assert.Equal(1, Play.Heard("open https://twitter.com"));
        Play.Do("click MainCanvas/MainMenu/Exit");
        Assert.Equal("Do you want to quit the game?", Play.Text("MainCanvas/Quit/Title"));
        // No returns to the main menu and leaves quitCalled false. Only Yes sets it.
        Play.Do("click MainCanvas/Quit/No");
        Assert.True(Play.Shown("MainCanvas/MainMenu"));
        Assert.False(Engine.quitCalled);
        Play.Do("click MainCanvas/MainMenu/Exit", "click MainCanvas/Quit/Yes");
        Assert.True(Engine.quitCalled);
    }
}
