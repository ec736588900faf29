/*
 * Plays the game's levels end to end through Play's text commands (wait, click, face, press, walk,
 * hit) and checks HUD text, game state, time scale, saved preferences and component fields. G1
 * starts from Play.FirstLaunch and Engine.LoadScene. Every other test opens its level with
 * Play.Level, and several then set game fields such as gameTime, Money or currentScore directly so
 * the expected figures are known. UI is read by paths under MainCanvas and scene objects by
 * hierarchy paths. Sound and animation checks match the "sound <clip> <object>" and "animation
 * <clip> <object>" lines that the stub speaker and animation player print.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Path of the interaction prompt's text, which G3 to G5 read after facing an object.
    /// </summary>
    const string Prompt = "MainCanvas/Interact/Text";

    /// <summary>
    /// Turns a digit string into one keypad click per character: Keys("12") gives clicks on
    /// MainCanvas/Password/Panel/1 and then on Panel/2.
    /// </summary>
    static string[] Keys(string digits) => digits.Select(d => "click MainCanvas/Password/Panel/" + d).ToArray();

    [Fact]
    public void G1_LevelFadesInBriefsAndStartsOnOk()
    {
        Play.FirstLaunch(1);
        Engine.LoadScene(1);
        // At 1.5 s the level is still fading in, with the fade screen's tint alpha about half way
        // (0.4 to 0.6). By 3 s that screen is hidden and the briefing waits for Ok, with the HUD
        // kept hidden until then.
        Play.Do("wait 1.5");
        Assert.Equal(GameGlobals.MainGameState.FADE_IN, GameGlobals.mainGameState);
        Assert.InRange(Play.Get<Renderer>("Player/MainCamera/fadeScreen").materials[0].GetColor("_TintColor").a, 0.4f, 0.6f);
        Play.Do("wait 1.5");
        Assert.False(Play.Shown("Player/MainCamera/fadeScreen"));
        Assert.Equal("Bu bölümün istediğini bul ve süre bitmeden çık.", Play.Text("MainCanvas/Info/info"));
        Assert.False(Play.Shown("MainCanvas/HUD"));
        // After Ok the key panel counts 0 of 1 and the clock reads 98 s. The flashlight control
        // stays hidden until the item is taken, as G3 shows.
        Play.Do("click MainCanvas/Info/Ok", "wait 2");
        Assert.False(Play.Shown("MainCanvas/Info"));
        Assert.Equal("El feneri", Play.Text("MainCanvas/Keys/title"));
        Assert.Equal("0/1", Play.Text("MainCanvas/Keys/content/contentTxt"));
        Assert.Equal("98 s", Play.Text("MainCanvas/HUD/Time/timeTxt"));
        Assert.True(Play.Shown("MainCanvas/MoveJoystick"));
        Assert.False(Play.Shown("MainCanvas/Flashlight"));
    }

    [Fact]
    public void G2_PauseMenuContinuesOpensSettingsQuitsAndRestarts()
    {
        Play.Level(3);
        Play.Do("click MainCanvas/HUD/Pause");
        Assert.Equal("Paused", Play.Text("MainCanvas/PauseMenu/Title"));
        // Pausing drops timeScale below 0.001, and Continue sets it back to exactly 1.
        Assert.True(Time.timeScale < 0.001f);
        Play.Do("click MainCanvas/PauseMenu/Panel/Continue");
        Assert.True(Play.Shown("MainCanvas/HUD"));
        Assert.Equal(1f, Time.timeScale);
        // Saving from the settings reached through Options returns to the pause menu, with the
        // audio preference at 1 and full listener volume.
        Play.Do("click MainCanvas/HUD/Pause", "click MainCanvas/PauseMenu/Panel/Options",
            "click MainCanvas/Settings/Container/AudioSettings/Button", "click MainCanvas/Settings/Save");
        Assert.True(Play.Shown("MainCanvas/PauseMenu"));
        Assert.Equal((1, 1f), (PlayerPrefs.GetInt("audio"), AudioListener.volume));
        // Application.Quit only prints and sets Engine.quitCalled, so the run goes on and the test
        // can still press No and then Restart.
        Play.Do("click MainCanvas/PauseMenu/Panel/Quit", "click MainCanvas/Quit/Yes");
        Assert.True(Engine.quitCalled);
        // Restart reloads scene 3 and also undoes the pause: the new level fades in at timeScale
        // 1.
        Play.Do("click MainCanvas/Quit/No", "click MainCanvas/PauseMenu/Panel/Restart", "wait 0.2");
        Assert.Equal(3, Play.Scene);
        Assert.Equal(GameGlobals.MainGameState.FADE_IN, GameGlobals.mainGameState);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void G3_ItemsArePromptedTakenCountedAndCharged()
    {
        Play.Level(1);
        // Facing the item shows Take. Taking it hides the item, counts 1/1, plays pickup and
        // brings up the flashlight control, with the level 1 battery at 20 %.
        Play.Do("face Item");
        Assert.Equal("Take", Play.Text(Prompt));
        Play.Do("press Interact");
        Assert.False(Play.Shown("Item"));
        Assert.Equal("1/1", Play.Text("MainCanvas/Keys/content/contentTxt"));
        Assert.Equal(1, Play.Heard("sound pickup pickup"));
        Assert.True(Play.Shown("MainCanvas/Flashlight"));
        Assert.Equal("20 %", Play.Text("MainCanvas/HUD/Battery/batteryTxt"));
        // In level 2 the item charges the flashlight. The HUD reads 100 % while batteryPower holds
        // 0.5, and the test pins both values.
        Play.Level(2);
        Play.Do("face Item", "press Interact");
        Assert.Equal("100 %", Play.Text("MainCanvas/HUD/Battery/batteryTxt"));
        Assert.Equal(0.5f, GameGlobals.flashlight.GetComponent<Flashlight>().batteryPower);
    }

    [Fact]
    public void G4_DoorsOpenShutBehindAndTheExitNeedsTheItem()
    {
        Play.Level(3);
        Play.Do("face Door");
        Assert.Equal("Open", Play.Text(Prompt));
        Play.Do("press Interact");
        Assert.True(Play.Get<DoorObject>("Door").isOpen);
        Assert.Equal(1, Play.Heard("animation DoorOpen Door"));
        // After DoorTrigger and a second Interact, the door has played DoorClose once, its prompt
        // reads Locked and isOpen is false.
        Play.Do("walk DoorTrigger", "face Door", "press Interact");
        Assert.Equal(1, Play.Heard("animation DoorClose Door"));
        Assert.Equal("Locked", Play.Text(Prompt));
        Assert.False(Play.Get<DoorObject>("Door").isOpen);
        // Without the item the exit door stays shut and shows its own message. Once the item is
        // taken, Interact on it completes the level within 0.1 s.
        Play.Do("face ExitDoor", "press Interact");
        Assert.Equal("Locked. Find the key.", Play.Text(Prompt));
        Assert.False(Play.Get<DoorObject>("ExitDoor").isOpen);
        Play.Do("face Item", "press Interact", "face ExitDoor", "press Interact", "wait 0.1");
        Assert.True(Play.Shown("MainCanvas/LevelCompleted"));
    }

    [Fact]
    public void G5_KeypadTakesFourDigitsAndOpensOnTheRightCode()
    {
        Play.Level(5);
        Play.Do("face ExitDoor");
        Assert.Equal("Enter the code", Play.Text(Prompt));
        // Ok on an empty entry and Ok after 1234 both play wrong, two in all, and a wrong try
        // leaves the entry empty.
        Play.Do("press Interact", "click MainCanvas/Password/Ok");
        Play.Do(Keys("1234"));
        Play.Do("click MainCanvas/Password/Ok");
        Assert.Equal(2, Play.Heard("sound wrong Password"));
        Assert.Equal("", Play.Text("MainCanvas/Password/Panel/pass"));
        // Clear empties a partial entry, and a fifth digit is dropped: 25809 shows 2580.
        Play.Do(Keys("12"));
        Play.Do("click MainCanvas/Password/Clear");
        Assert.Equal("", Play.Text("MainCanvas/Password/Panel/pass"));
        Play.Do(Keys("25809"));
        Assert.Equal("2580", Play.Text("MainCanvas/Password/Panel/pass"));
        // Cancel closes the keypad and returns the game to MAIN. Ok right after reopening plays
        // right and completes the level, so the 2580 entered before Cancel is accepted.
        Play.Do("click MainCanvas/Password/Cancel");
        Assert.False(Play.Shown("MainCanvas/Password"));
        Assert.Equal(GameGlobals.MainGameState.MAIN, GameGlobals.mainGameState);
        Play.Do("press Interact", "click MainCanvas/Password/Ok", "wait 0.1");
        Assert.Equal(1, Play.Heard("sound right Password"));
        Assert.True(Play.Shown("MainCanvas/LevelCompleted"));
    }

    [Fact]
    public void G6_CompletingShowsTheFiguresBanksCashAndUnlocksTheNextLevel()
    {
        Play.Level(1);
        ScoreManagement score = Play.Get<ScoreManagement>("GameManager");
        // The figures are 3 kills, money 50, score 500 and gameTime 30.2. The completion rows read
        // kills 3, time 30 (the 0.2 dropped), cash 210 and score 830 twice. The same cash and
        // score are saved under Cash and Score1, with Level2 set to 1.
        score.killed = 3;
        score.Money = 50;
        score.currentScore = 500;
        Play.Do("face Item", "press Interact", "face ExitDoor");
        GameGlobals.gameTime = 30.2f;
        Play.Do("press Interact", "wait 0.1");
        Assert.Equal(new[] { "3", "30", "210", "830", "830" }, Play.Rows("LevelCompleted"));
        Assert.Equal((210, 830, 1), (PlayerPrefs.GetInt("Cash"), PlayerPrefs.GetInt("Score1"), PlayerPrefs.GetInt("Level2")));
        // Next loads scene 2.
        Play.Do("click MainCanvas/LevelCompleted/Next", "wait 0.2");
        Assert.Equal(2, Play.Scene);
    }

    [Fact]
    public void G7_RunningOutOfTimeFailsAndBanksTheRun()
    {
        Play.Level(1);
        ScoreManagement score = Play.Get<ScoreManagement>("GameManager");
        score.Money = 40;
        score.currentScore = 70;
        // A gameTime of 0.1 runs out within the 1 s wait. The failure rows show 0 kills and 0 time
        // and pass money 40 and score 70 through unchanged, and those same numbers are saved.
        GameGlobals.gameTime = 0.1f;
        Play.Do("wait 1");
        Assert.Equal(new[] { "0", "0", "40", "70", "70" }, Play.Rows("LevelFailed"));
        // The die sound goes through AudioSource.PlayClipAtPoint, which prints One shot audio as
        // the object name.
        Assert.Equal(1, Play.Heard("sound die One shot audio"));
        Assert.Equal((40, 70), (PlayerPrefs.GetInt("Cash"), PlayerPrefs.GetInt("Score1")));
        // Menu loads scene 0.
        Play.Do("click MainCanvas/LevelFailed/Menu", "wait 0.2");
        Assert.Equal(0, Play.Scene);
    }

    [Fact]
    public void G8_FlashlightTogglesDimsAndDrains()
    {
        Play.Level(3);
        // Switching on plays flashlightOn, shows the flashlight and hides the ambient light.
        Play.Do("press Flashlight");
        Assert.Equal(1, Play.Heard("sound flashlightOn flashlight"));
        Assert.True(Play.Shown("Player/MainCamera/null/flashlight"));
        Assert.False(Play.Shown("Player/MainCamera/playerAmbientLight"));
        Assert.Equal("100 %", Play.Text("MainCanvas/HUD/Battery/batteryTxt"));
        // A minute of light drains the battery from 100 % to 92 %, 8 points, and dims the light
        // below 0.7 intensity.
        Play.Do("wait 60");
        Assert.Equal("92 %", Play.Text("MainCanvas/HUD/Battery/batteryTxt"));
        Assert.True(GameGlobals.flashlight.GetComponent<Light>().intensity < 0.7f);
        // Switching off plays flashlightOff and hides the light. After 1 s the ambient light is
        // back at an intensity between 0.2 and 0.3.
        Play.Do("press Flashlight", "wait 1");
        Assert.Equal(1, Play.Heard("sound flashlightOff flashlight"));
        Assert.False(Play.Shown("Player/MainCamera/null/flashlight"));
        Assert.InRange(Play.Get<Light>("Player/MainCamera/playerAmbientLight").intensity, 0.2f, 0.3f);
    }

    [Fact]
    public void G9_BlowsTakeHealthUntilDeathFailsTheLevel()
    {
        Play.Level(3);
        // One 30-point hit in ZombieZone leaves 70 health, plays hit on the player and raises
        // GUI.color's alpha above 1.9. The test reads that value because DrawTexture draws
        // nothing. Within 2.1 s the alpha falls to 0 or below.
        Play.Do("walk ZombieZone", "hit 30");
        Assert.Equal("70", Play.Text("MainCanvas/HUD/Health/content"));
        Assert.Equal(1, Play.Heard("sound hit Player"));
        Assert.True(GUI.color.a > 1.9f);
        Play.Do("wait 2.1");
        Assert.True(GUI.color.a <= 0f);
        // An 80-point hit on 70 health shows 0, not -10, and plays death. Both zombies go idle
        // (idle true, IdleTo -1), and the failure screen follows within 0.1 s.
        Play.Do("hit 80");
        Assert.Equal("0", Play.Text("MainCanvas/HUD/Health/content"));
        Assert.Equal(1, Play.Heard("animation death Player"));
        Assert.True(Play.Get<Animator>("Zombie1").GetBool("idle"));
        Assert.Equal(-1, Play.Get<Animator>("Zombie2").GetInteger("IdleTo"));
        Play.Do("wait 0.1");
        Assert.True(Play.Shown("MainCanvas/LevelFailed"));
    }

    [Fact]
    public void G10_MusicWaitsFourSecondsThenFadesInToSevenTenths()
    {
        Play.Level(1);
        AudioSource music = Play.Get<AudioSource>("Sounds/music");
        // The music is silent 0.5 s into the run. By 1.5 s it has started at a volume between
        // 0.001 and 0.02, and after 80 s more it sits at exactly 0.7.
        Play.Do("wait 0.5");
        Assert.False(music.isPlaying);
        Play.Do("wait 1");
        Assert.Equal(1, Play.Heard("sound music music"));
        Assert.InRange(music.volume, 0.001f, 0.02f);
        Play.Do("wait 80");
        Assert.Equal(0.7f, music.volume);
    }

    [Fact]
    public void G11_ScaresPlayOnceAndTheStairwayJumpScareAtItsStage()
    {
        Play.Level(6);
        // Shock is played by hand first, so the final count of 2 is this play plus the stairway's
        // jump scare.
        Play.Get<AudioSource>("Sounds/shock").Play();
        // The scare zone screams once and hides itself, and the Scream object is gone after 2.1 s.
        Play.Do("walk ScareZone");
        Assert.Equal(1, Play.Heard("sound scream Scream"));
        Assert.False(Play.Shown("ScareZone"));
        Play.Do("wait 2.1");
        Assert.False(Play.Shown("Scream"));
        Level stairway = Play.Get<Level>("Stairway");
        // The stairway holds 10 clones as children. Walking refPosScare[k] and then
        // refPosMiddle[k] for k from 0 to 9 brings currentStage to scareStage.
        Assert.Equal(10, stairway.transform.Cast<Transform>().Count(t => t.gameObject.name.EndsWith("(Clone)")));
        for (int k = 0; k < 10; k++)
        {
            Play.Walk(stairway.refPosScare[k]);
            Play.Walk(stairway.refPosMiddle[k]);
        }
        Assert.Equal(2, Play.Heard("sound shock shock"));
        Assert.Equal(stairway.scareStage, stairway.currentStage);
    }

    [Fact]
    public void G12_ZombiesWaitHiddenForTheirZoneAndTheStageTriggerFiresOnce()
    {
        Play.Level(3);
        Assert.False(Play.Shown("Zombie1"));
        // Both zombies stay hidden until the player walks into ZombieZone.
        Play.Do("walk ZombieZone");
        Assert.True(Play.Shown("Zombie1") && Play.Shown("Zombie2"));
        AIPath[] paths = { Play.Get<AIPath>("Zombie1"), Play.Get<AIPath>("Zombie2") };
        // StageTrigger sets waitStuffs on both paths. After the first flag is cleared by hand, the
        // walks away and back leave it false.
        Play.Do("walk StageTrigger");
        Assert.All(paths, p => Assert.True(p.waitStuffs));
        paths[0].waitStuffs = false;
        Play.Do("walk 0 0 0", "walk 20 0 10");
        Assert.False(paths[0].waitStuffs);
    }

    [Fact]
    public void G13_ThePhoneAppearsAndRingsOnce()
    {
        Play.Level(3);
        Assert.False(Play.Shown("Phone"));
        // The zone shows the phone, and the later walks away and back add no second ring.
        Play.Do("walk PhoneZone", "walk 0 0 0", "walk 12 0 6");
        Assert.True(Play.Shown("Phone"));
        Assert.Equal(1, Play.Heard("sound ring Phone"));
    }

    [Fact]
    public void G14_LampsLightWithinTheirRange()
    {
        Play.Level(3);
        Assert.False(Play.Shown("Lamp/light1"));
        // Standing at (28, 0, 3) lights both lamps. At (28, 0, 1) light1 is off again.
        Play.Do("walk 28 0 3");
        Assert.True(Play.Shown("Lamp/light1") && Play.Shown("Lamp/light2"));
        Play.Do("walk 28 0 1");
        Assert.False(Play.Shown("Lamp/light1"));
    }

    [Fact]
    public void G15_ItemSoundsInterruptOrWaitAndFootstepsHaveTheirOwnSource()
    {
        Play.Level(3);
        PlayAudio audio = Play.Get<PlayAudio>("Player");
        AudioClip key = new AudioClip { name = "key", length = 1f };
        AudioClip eat = new AudioClip { name = "eat", length = 1f };
        // Each clip lasts 1 s on the stub's isPlaying clock. While key is still playing, eat sent
        // through playStuffAudiosEat is not heard, but playStuffAudios cuts in and plays it.
        audio.playStuffAudios(key);
        audio.playStuffAudiosEat(eat);
        Assert.Equal(0, Play.Heard("sound eat AudioPlayer2"));
        audio.playStuffAudios(eat);
        Assert.Equal(1, Play.Heard("sound eat AudioPlayer2"));
        // After 1.1 s key has ended, so playStuffAudiosEat plays it. The count of 2 includes the
        // first key.
        Play.Do("wait 1.1");
        audio.playStuffAudiosEat(key);
        Assert.Equal(2, Play.Heard("sound key AudioPlayer2"));
        // Footsteps go to the second AudioSource on AudioPlayer2, which leaves the first one's
        // clip as key.
        audio.playFootSteps(eat);
        AudioSource[] sources = GameObject.Find("Player/AudioPlayer2").GetComponents<AudioSource>();
        Assert.Equal((key, eat), (sources[0].clip, sources[1].clip));
    }
}
