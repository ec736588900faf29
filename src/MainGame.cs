/*
 * Runs one level from start to finish. Awake writes per-level PlayerPrefs and fills the UI labels
 * from the xmlReaderGame component on "Main". It also caches scene objects into the static
 * GameGlobals fields and hides every panel. Update then steps through GameGlobals.mainGameState:
 * INIT, FADE_IN, INFO, which waits for eventOKInfo, then MAIN, where the clock runs until the
 * gameOver or gameEnd flag leads to GAME_OVER or END and the cash, best score and next-level
 * unlock are saved. The public event methods switch panels and change the state, pause through
 * Time.timeScale, check the password, edit settings and load scenes asynchronously.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;
using UnityEngine.SceneManagement;

/// <summary>
/// Only one frame-driven entry point exists, Update. The rest of the flow comes from the public
/// event methods changing GameGlobals.mainGameState or the gameOver and gameEnd flags, which Update
/// reads on its next frame.
/// </summary>
public class MainGame : MonoBehaviour {
    /// <summary>
    /// Picks which localized title the Keys panel shows in Awake. NONE and HAS_PASS leave the title
    /// empty and keep the Keys panel hidden in MAIN, and only HAS_PASS stores _pass for
    /// eventOkPassword.
    /// </summary>
    public enum LevelType {
        NONE,
        HAS_KEY,
        HAS_MEDICINE,
        HAS_BATTERY,
        HAS_FLASHLIGHT,
        HAS_PASS
    }
	
    public LevelType levelType = LevelType.NONE;
	
    /// <summary>
    /// Level number used to build the PlayerPrefs keys "Score"+_level and "Level"+_level+"Pass",
    /// and to unlock "Level"+(_level+1). Awake also uses it to set the flashlight and battery
    /// prefs.
    /// </summary>
    [SerializeField]
    private int _level;
    [SerializeField]
    private string _pass;
	
    /// <summary>
    /// Starting seconds, copied into GameGlobals.gameTime once in Awake; changing this field
    /// afterwards does not affect the running clock.
    /// </summary>
    public float _time = 100.0f;
	
    public AudioClip wrongSound;
    public AudioClip correctSound;
	
    /// <summary>
    /// Kept so LoadLevelWithBar can poll the load's progress on each frame.
    /// </summary>
    private AsyncOperation _async;
	
    /// <summary>
    /// Pending audio choice, 0 for off and 1 for on. eventAudio edits it, and it reaches
    /// AudioListener and PlayerPrefs only through eventSaveSetting.
    /// </summary>
    private int _audioSetting;
	
    private Slider _slideSens;
	
    private xmlReaderGame _xmlReader;
		
    private float sfxTimer;
    /// <summary>
    /// Fade-in state: fadeMode 0 holds the screen at value 1 while fadeTimer counts down, 1 lowers
    /// dayFadeValue toward 0, and 2 marks the fade as done.
    /// </summary>
    private float dayFadeValue;
    private float fadeMode;
    private float fadeTimer;
    private GameObject playerAmbientLight;
    /// <summary>
    /// Current ambient intensity, ramped back up to ambientLightMax, the light's intensity as read
    /// in Awake.
    /// </summary>
    private float ambientLightIntens;
    private float ambientLightMax;
    /// <summary>
    /// Index 0 plays when the flashlight turns on and index 1 when it turns off, so the
    /// "flashlight" sound object needs at least two AudioSources.
    /// </summary>
    private AudioSource[] flashlightSounds;
    private Text _timeLeftTxt;
    private Text _lvbestContentTxt;
    private Text _lcbestContentTxt;
    private Text _txt_SOnOff;
    private Text _password;
    private GameObject _loading;
    private Slider _loadingBar;
    private GameObject _panel;
    private ScoreManagement _sManage;
	
    void Awake () {
        // Time.timeScale is global and survives scene loads, and eventPause leaves it at 0.0001,
        // so a level loaded from the pause menu would start almost frozen without this reset.
        Time.timeScale = 1;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	    CrossHair.gameState = false;

	    // Level 1 starts with no flashlight, level 2 with a flashlight but no battery, and every
	    // other level with both. onControlButtons and the battery label below read these prefs.
	    if(_level == 1){
	        PlayerPrefs.SetInt("FlashLight", 0);
	        PlayerPrefs.SetInt("Battery", 0);
	    }else if(_level == 2){
	        PlayerPrefs.SetInt("FlashLight", 1);
	        PlayerPrefs.SetInt("Battery", 0);
	    }else{
	        PlayerPrefs.SetInt("FlashLight", 1);
	        PlayerPrefs.SetInt("Battery", 1);
	    }
	    // The stored code is what eventOkPassword compares the typed digits against.
	    if(levelType == LevelType.HAS_PASS){
	        PlayerPrefs.SetString("Level" + _level + "Pass", _pass);
	    }

	    // PlayerPrefs.GetInt returns 0 for a missing key, so the FXAA components are removed
	    // unless "filter" was saved as nonzero.
	    if(PlayerPrefs.GetInt("filter") == 0){
	        Destroy(GameObject.Find("Player/MainCamera").GetComponent<FXAA>());
	        Destroy(GameObject.Find("Player/MainCamera/RootGO/WeaponsCam").GetComponent<FXAA>());
	    }

        if (Application.isEditor){
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;		
        }else{
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }

        // Every GameObject.Find in Awake relies on the object being active at that moment, because
        // Find skips inactive objects. That is why the panels are all looked up before they are
        // hidden further down.
        _xmlReader = GameObject.Find("Main").GetComponent<xmlReaderGame>();
        _sManage = GameObject.Find("GameManager").GetComponent<ScoreManagement>();
        GameObject.Find("MainCanvas/Info/info").GetComponent<Text>().text = _xmlReader._txtInfo;
        GameObject.Find("MainCanvas/Info/hint").GetComponent<Text>().text = _xmlReader._txtHint;
        GameObject.Find("MainCanvas/Info/Ok/Text").GetComponent<Text>().text = _xmlReader._txtOk;
        GameObject.Find("MainCanvas/HUD/Health/title").GetComponent<Text>().text =  _xmlReader._txtHealth;
        GameObject.Find("MainCanvas/Killed/title").GetComponent<Text>().text =  _xmlReader._txtKilled;

        // The Keys title depends on levelType. HAS_PASS and NONE fall to the default and get an
        // empty title.
        switch (levelType)
	    {
            case LevelType.HAS_KEY:
                GameObject.Find("MainCanvas/Keys/title").GetComponent<Text>().text =  _xmlReader._txtKey;
                break;
	        case LevelType.HAS_MEDICINE:
                GameObject.Find("MainCanvas/Keys/title").GetComponent<Text>().text =  _xmlReader._txtMedicine;
                break;
            case LevelType.HAS_FLASHLIGHT:
                GameObject.Find("MainCanvas/Keys/title").GetComponent<Text>().text =  _xmlReader._txtFlight;
                break;
	        case LevelType.HAS_BATTERY:
                GameObject.Find("MainCanvas/Keys/title").GetComponent<Text>().text =  _xmlReader._txtBattery;
                break;
            default:
                GameObject.Find("MainCanvas/Keys/title").GetComponent<Text>().text =  string.Empty;
                break;
	    }

        GameObject.Find("MainCanvas/HUD/Time/timeTitle").GetComponent<Text>().text =  _xmlReader._txtTimeLeft;
        _timeLeftTxt = GameObject.Find("MainCanvas/HUD/Time/timeTxt").GetComponent<Text>();
        GameObject.Find("MainCanvas/HUD/Battery/batteryTitle").GetComponent<Text>().text =  _xmlReader._txtBattery;
        GameObject.Find("MainCanvas/HUD/Weapon/Ammos/title").GetComponent<Text>().text =  _xmlReader._txtAmmo;

        GameObject.Find("MainCanvas/PauseMenu/Title").GetComponent<Text>().text =  _xmlReader._txtPause;
        GameObject.Find("MainCanvas/PauseMenu/Panel/Continue/Text").GetComponent<Text>().text =  _xmlReader._txtContinue;
        GameObject.Find("MainCanvas/PauseMenu/Panel/Restart/Text").GetComponent<Text>().text =  _xmlReader._txtRestart;
        GameObject.Find("MainCanvas/PauseMenu/Panel/Options/Text").GetComponent<Text>().text =  _xmlReader._txtSettings;
        GameObject.Find("MainCanvas/PauseMenu/Panel/Quit/Text").GetComponent<Text>().text =  _xmlReader._txtQuit;

        _slideSens = GameObject.Find("MainCanvas/Settings/Container/Sensitivity/Slider").GetComponent<Slider>();
        GameObject.Find("MainCanvas/Settings/Container/Title").GetComponent<Text>().text =  _xmlReader._txtSettings;
        GameObject.Find("MainCanvas/Settings/Container/AudioSettings/title").GetComponent<Text>().text =  _xmlReader._txtAudio;
        GameObject.Find("MainCanvas/Settings/Container/Sensitivity/title").GetComponent<Text>().text =  _xmlReader._txtSensitivity;
        GameObject.Find("MainCanvas/Settings/Save/Text").GetComponent<Text>().text =  _xmlReader._txtSave;
        GameObject.Find("MainCanvas/Settings/Back/Text").GetComponent<Text>().text =  _xmlReader._txtBack;
        _txt_SOnOff = GameObject.Find("MainCanvas/Settings/Container/AudioSettings/Button/Text").GetComponent<Text>();

        GameObject.Find("MainCanvas/Quit/Title").GetComponent<Text>().text =  _xmlReader._txtQuitText;
        GameObject.Find("MainCanvas/Quit/Yes/Text").GetComponent<Text>().text =  _xmlReader._txtYes;
        GameObject.Find("MainCanvas/Quit/No/Text").GetComponent<Text>().text =  _xmlReader._txtNo;

        GameObject.Find("MainCanvas/LevelFailed/Title").GetComponent<Text>().text =  _xmlReader._txtLevelFailed;
        GameObject.Find("MainCanvas/LevelFailed/Container/firstRow/title").GetComponent<Text>().text =  _xmlReader._txtKilled;
        GameObject.Find("MainCanvas/LevelFailed/Container/secondRow/title").GetComponent<Text>().text =  _xmlReader._txtTime;
        GameObject.Find("MainCanvas/LevelFailed/Container/thirdRow/title").GetComponent<Text>().text =  _xmlReader._txtCash;
        GameObject.Find("MainCanvas/LevelFailed/Container/fourthRow/title").GetComponent<Text>().text =  _xmlReader._txtScore;
        GameObject.Find("MainCanvas/LevelFailed/Container/lastRow/title").GetComponent<Text>().text =  _xmlReader._txtBestScore;
        _lvbestContentTxt = GameObject.Find("MainCanvas/LevelFailed/Container/lastRow/content").GetComponent<Text>();

        GameObject.Find("MainCanvas/LevelCompleted/Title").GetComponent<Text>().text =  _xmlReader._txtLevelCompleted;
        GameObject.Find("MainCanvas/LevelCompleted/Container/firstRow/title").GetComponent<Text>().text =  _xmlReader._txtKilled;
        GameObject.Find("MainCanvas/LevelCompleted/Container/secondRow/title").GetComponent<Text>().text =  _xmlReader._txtTime;
        GameObject.Find("MainCanvas/LevelCompleted/Container/thirdRow/title").GetComponent<Text>().text =  _xmlReader._txtCash;
        GameObject.Find("MainCanvas/LevelCompleted/Container/fourthRow/title").GetComponent<Text>().text =  _xmlReader._txtScore;
        GameObject.Find("MainCanvas/LevelCompleted/Container/lastRow/title").GetComponent<Text>().text =  _xmlReader._txtBestScore;
        _lcbestContentTxt = GameObject.Find("MainCanvas/LevelCompleted/Container/lastRow/content").GetComponent<Text>();

        _password = GameObject.Find("MainCanvas/Password/Panel/pass").GetComponent<Text>();
        _password.text = string.Empty;
        GameObject.Find("MainCanvas/Password/Ok/Text").GetComponent<Text>().text =  _xmlReader._txtOk;
        GameObject.Find("MainCanvas/Password/Cancel/Text").GetComponent<Text>().text =  _xmlReader._txtCancel;

        // These Text references and scene objects are written to static fields so they can be
        // reached through GameGlobals, not only from this component.
        GameGlobals._healthContent =  GameObject.Find("MainCanvas/HUD/Health/content").GetComponent<Text>();
        GameGlobals._batteryPower = GameObject.Find("MainCanvas/HUD/Battery/batteryTxt").GetComponent<Text>();
	    // Mirrors the prefs set above. FlashLight 0 shows "0 %", FlashLight 1 with Battery 0 shows
	    // "20 %", and both set shows "100 %". For example, level 2 shows "20 %".
	    GameGlobals._batteryPower.text = PlayerPrefs.GetInt("FlashLight") == 0 ? "0 %" : PlayerPrefs.GetInt("Battery") == 0 ? "20 %" : "100 %";
        GameGlobals._lvkilledContentTxt =  GameObject.Find("MainCanvas/LevelFailed/Container/firstRow/content").GetComponent<Text>();
        GameGlobals._lvtimeContentTxt =  GameObject.Find("MainCanvas/LevelFailed/Container/secondRow/content").GetComponent<Text>();
        GameGlobals._lvmoneyContentTxt =  GameObject.Find("MainCanvas/LevelFailed/Container/thirdRow/content").GetComponent<Text>();
        GameGlobals._lvscoreContentTxt =  GameObject.Find("MainCanvas/LevelFailed/Container/fourthRow/content").GetComponent<Text>();

        GameGlobals._lckilledContentTxt =  GameObject.Find("MainCanvas/LevelCompleted/Container/firstRow/content").GetComponent<Text>();
        GameGlobals._lctimeContentTxt =  GameObject.Find("MainCanvas/LevelCompleted/Container/secondRow/content").GetComponent<Text>();
        GameGlobals._lcmoneyContentTxt =  GameObject.Find("MainCanvas/LevelCompleted/Container/thirdRow/content").GetComponent<Text>();
        GameGlobals._lcscoreContentTxt =  GameObject.Find("MainCanvas/LevelCompleted/Container/fourthRow/content").GetComponent<Text>();

        GameGlobals._keysContent =  GameObject.Find("MainCanvas/Keys/content/contentTxt").GetComponent<Text>();
        GameGlobals._keysContent.text = "0/1";

        GameGlobals.mainCamera = GameObject.Find("MainCamera");
        GameGlobals.mainCameraTransform = GameGlobals.mainCamera.transform;
        GameGlobals.mainGame = gameObject.GetComponent<MainGame>();
        GameGlobals.main = GameObject.Find("Main");
        GameGlobals.player = GameObject.Find("Player");
        GameGlobals.hudDisplay = GameGlobals.mainCamera.GetComponent<HUDDisplay>();
        GameGlobals.sounds = GameObject.Find("Sounds");
        flashlightSounds = GameGlobals.sounds.transform.Find("flashlight").gameObject.GetComponents<AudioSource>();
        playerAmbientLight = GameGlobals.mainCamera.transform.Find("playerAmbientLight").gameObject;
        playerAmbientLight.SetActive(true);
        GameGlobals.playerCharacterController = GameGlobals.player.GetComponent<CharacterController>();
        GameGlobals.playerCharacterMotor = GameGlobals.player.GetComponent<CharacterMotor>();
        GameGlobals.playerMouseLook = GameGlobals.player.GetComponent<MouseLook>();
        GameGlobals.flashlight = GameGlobals.mainCameraTransform.Find("null/flashlight").gameObject;
        GameGlobals.hudS = GameObject.Find("MainCanvas/HUD");
        GameGlobals.pauseMenu = GameObject.Find("MainCanvas/PauseMenu");
        GameGlobals.settingsMenu = GameObject.Find("MainCanvas/Settings");
        GameGlobals.quitScreen = GameObject.Find("MainCanvas/Quit");
        GameGlobals.levelCompleted = GameObject.Find("MainCanvas/LevelCompleted");
        GameGlobals.levelFailed = GameObject.Find("MainCanvas/LevelFailed");
        GameGlobals.killed = GameObject.Find("MainCanvas/Killed");
        GameGlobals.keys = GameObject.Find("MainCanvas/Keys");
        GameGlobals.passwordScreen = GameObject.Find("MainCanvas/Password");
        GameGlobals.info = GameObject.Find("MainCanvas/Info");

        // The live countdown is in GameGlobals.gameTime; gameTimer and the end-of-level branches
        // read and write it there.
        GameGlobals.gameTime = _time;

        GameGlobals.touchpad = GameObject.Find("MainCanvas/touchpad");
        GameGlobals.joystick = GameObject.Find("MainCanvas/MoveJoystick");
        GameGlobals.buttonAttack = GameObject.Find("MainCanvas/Attack");
        GameGlobals.buttonReload = GameObject.Find("MainCanvas/Reload");
        GameGlobals.buttonFlashlight = GameObject.Find("MainCanvas/Flashlight");
        GameGlobals.buttonSwitch = GameObject.Find("MainCanvas/Switch");
        GameGlobals.buttonAim = GameObject.Find("MainCanvas/Aim");

        _loading = GameObject.Find("MainCanvas/Loading");
        _panel = GameObject.Find("MainCanvas/Panel");
        _loadingBar = _loading.transform.Find("Slider").GetComponent<Slider>();
        _loading.transform.Find("Loading").GetComponent<Text>().text = _xmlReader._txtLoading;

        // Needs _slideSens and _txt_SOnOff found first. It fills _audioSetting from PlayerPrefs so
        // the On/Off label on the next line matches the stored value.
        setSettingValues();
        _txt_SOnOff.text = _audioSetting == 0 ? _xmlReader._txtOff: _xmlReader._txtOn;

        _loadingBar.value = 0f;
        _loading.SetActive(false);
        _panel.SetActive(false);

        // GameGlobals fields are static and keep their values across scene reloads, so the state
        // and the end flags must be reset here or a restarted level would end straight away.
        GameGlobals.mainGameState = GameGlobals.MainGameState.INIT;
        GameGlobals.gameOver = false;
        GameGlobals.gameEnd = false;

        // All panels are hidden only after every Find above has run; moving these calls earlier
        // would make those lookups return null.
        GameGlobals.hudS.SetActive(false);
        GameGlobals.pauseMenu.SetActive(false);
        GameGlobals.settingsMenu.SetActive(false);
        GameGlobals.quitScreen.SetActive(false);
        GameGlobals.levelCompleted.SetActive(false);
        GameGlobals.levelFailed.SetActive(false);
        GameGlobals.killed.SetActive(false);
        GameGlobals.keys.SetActive(false);
        GameGlobals.passwordScreen.SetActive(false);
        GameGlobals.info.SetActive(false);
        offControlButtons();

        GameGlobals.flashlightActive = false;
        GameGlobals.flashlight.SetActive(false);

        GameGlobals.playerCharacterMotor.enabled = true;
        GameGlobals.playerCharacterController.enabled = true;
        GameGlobals.playerMouseLook.enabled = true;
        GameGlobals.playerDisabled = false;
        // Caps the player's movement speeds for this level: forward is twice as fast as backward
        // or sideways.
        GameGlobals.playerCharacterMotor.movement.maxForwardSpeed = 0.6f;
        GameGlobals.playerCharacterMotor.movement.maxBackwardsSpeed = 0.3f;
        GameGlobals.playerCharacterMotor.movement.maxSidewaysSpeed = 0.3f;

        GameGlobals._levelObject = false;

        // Both values come from the light's intensity, so the ambient light starts at full
        // strength and that strength is its ceiling.
        ambientLightIntens = playerAmbientLight.GetComponent<Light>().intensity;
        ambientLightMax = playerAmbientLight.GetComponent<Light>().intensity;
    }

    /// <summary>
    /// Runs on each frame in MAIN, GAME_OVER and END. It keeps the motor, controller and mouse look
    /// in step with GameGlobals.playerDisabled, toggles the flashlight on the "Flashlight" input,
    /// and ramps the ambient light.
    /// </summary>
    void playerMainControl () {
        if (GameGlobals.playerDisabled) {
            GameGlobals.playerCharacterMotor.enabled = false;
            GameGlobals.playerCharacterController.enabled = false;
            GameGlobals.playerMouseLook.enabled = false;
        } else {
            GameGlobals.playerCharacterMotor.enabled = true;
            GameGlobals.playerCharacterController.enabled = true;
            GameGlobals.playerMouseLook.enabled = true;
        }
		
        // The sound is chosen from the state before the toggle. Turning the flashlight on hides
        // the ambient light, and turning it off brings the ambient light back.
        if (ETCInput.GetButtonDown("Flashlight")) {
            if (!GameGlobals.flashlightActive) {
                flashlightSounds[0].Play();
            } else {
                flashlightSounds[1].Play();
            }

            GameGlobals.flashlightActive = !GameGlobals.flashlightActive;
            GameGlobals.flashlight.SetActive(GameGlobals.flashlightActive);
            playerAmbientLight.SetActive(!GameGlobals.flashlightActive);
        }

        // While active, the ambient light gains 0.25 intensity per second up to the max; with a
        // max of 1.0 it takes 4 s to climb from 0. While the light is hidden, its intensity is
        // reset to 0, so it always fades in again after the flashlight goes off.
        if (playerAmbientLight.activeInHierarchy) {
            ambientLightIntens += Time.deltaTime * 0.25f;
            if (ambientLightIntens >= ambientLightMax) {
                ambientLightIntens = ambientLightMax;
            }
        } else {
            ambientLightIntens = 0.0f;
        }
        playerAmbientLight.GetComponent<Light>().intensity = ambientLightIntens;
    }

    /// <summary>
    /// Drives the level's state machine; each frame runs exactly one branch, picked by
    /// GameGlobals.mainGameState.
    /// </summary>
    void Update () {
        // INIT lasts a single frame: it shows the fade screen at value 1 and moves on to FADE_IN.
        if (GameGlobals.mainGameState == GameGlobals.MainGameState.INIT) {
            fadeTimer = 1f;
            fadeMode = 0f;
            dayFadeValue = 1f;

            GameGlobals.hudDisplay.showFadeScreen = true;
            GameGlobals.hudDisplay.fadeScreenValue = dayFadeValue;
            GameGlobals.mainGameState = GameGlobals.MainGameState.FADE_IN;
        } else if (GameGlobals.mainGameState == GameGlobals.MainGameState.FADE_IN) {
            // The screen is held at value 1 for 1 s, then dayFadeValue drops by deltaTime, so the
            // fade lasts about one more second before the screen is hidden and the state becomes
            // INFO.
            if (fadeMode == 0f) {
                fadeTimer -= Time.deltaTime;
                if (fadeTimer <= 0f) {
                    fadeMode = 1f;
                }
            } else if (fadeMode == 1f) {
                dayFadeValue -= Time.deltaTime;
                if (dayFadeValue <= 0f) {
                    dayFadeValue = 1f;
                    fadeMode = 2f;
                    fadeTimer = 2f;
                    GameGlobals.hudDisplay.showFadeScreen = false;
                    GameGlobals.mainGameState = GameGlobals.MainGameState.INFO;
                }
                GameGlobals.hudDisplay.fadeScreenValue = dayFadeValue;
            }
        } else if (GameGlobals.mainGameState == GameGlobals.MainGameState.INFO) {
            // The info panel stays up until eventOKInfo moves the state to MAIN; these calls
            // repeat on every INFO frame.
            _panel.SetActive(true);
            GameGlobals.info.SetActive(true);
        } else if (GameGlobals.mainGameState == GameGlobals.MainGameState.MAIN) {
            // The clock runs only in MAIN, so PAUSE stops it, and GAME_OVER and END freeze the
            // time shown in the result panels.
            gameTimer();

            // The first MAIN frame after the info panel finds the HUD hidden and turns on the HUD,
            // the counters and the touch controls.
            if (!GameGlobals.hudS.activeInHierarchy) {
                GameGlobals.hudS.SetActive(true);
                GameGlobals.killed.SetActive(true);
                if (levelType != LevelType.NONE && levelType != LevelType.HAS_PASS) {
                    GameGlobals.keys.SetActive(true);
                }
                CrossHair.gameState = true;
                onControlButtons();
            }
			
            // gameOver is checked first, so if both flags are set in the same frame the level
            // counts as failed.
            if (GameGlobals.gameOver) {
                GameGlobals.player.GetComponent<CharacterMotor>().enabled = false;
                GameGlobals.hudS.SetActive(false);
                GameGlobals.killed.SetActive(false);
                GameGlobals.keys.SetActive(false);
                GameGlobals.passwordScreen.SetActive(false);
                offControlButtons();
                CrossHair.gameState = false;
                GameGlobals._lvkilledContentTxt.text = _sManage.killed.ToString();
                // The failure panel shows the remaining time rounded to whole seconds; reaching
                // this branch because the clock ran out shows 0.
                GameGlobals._lvtimeContentTxt.text = Mathf.RoundToInt(GameGlobals.gameTime).ToString();
                // The run's money is multiplied by CashDouble, which the first run stores as 1.
                GameGlobals._lvmoneyContentTxt.text = (_sManage.Money * PlayerPrefs.GetInt("CashDouble")).ToString();
                GameGlobals._lvscoreContentTxt.text = _sManage.currentScore.ToString();
                setGameValues();
                GameGlobals.levelFailed.SetActive(true);
                GameGlobals.mainGameState = GameGlobals.MainGameState.GAME_OVER;
            } else if (GameGlobals.gameEnd) {
                GameGlobals.player.GetComponent<CharacterMotor>().enabled = false;
                GameGlobals.hudS.SetActive(false);
                GameGlobals.killed.SetActive(false);
                GameGlobals.keys.SetActive(false);
                GameGlobals.passwordScreen.SetActive(false);
                offControlButtons();
                CrossHair.gameState = false;
                // On completion the remaining time is rounded and clamped to at least 1. For
                // example, 37.6 s left gives 38, so cash is (Money + 100 + 76) × CashDouble and
                // score is currentScore + 240 + 114, while 0.3 s left gives 1.
                var _tmp = Mathf.RoundToInt(GameGlobals.gameTime);
                _tmp = _tmp < 1 ? 1 : _tmp;
                GameGlobals._lckilledContentTxt.text = _sManage.killed.ToString();
                GameGlobals._lctimeContentTxt.text = _tmp.ToString();
                GameGlobals._lcmoneyContentTxt.text = ((_sManage.Money + 100 + (_tmp * 2)) * PlayerPrefs.GetInt("CashDouble")).ToString();
                GameGlobals._lcscoreContentTxt.text = (_sManage.currentScore + 240 + (_tmp * 3)).ToString();
                // setGameValuesComp recomputes the same bonus formulas to save them, so any change
                // to the displayed formulas here must be repeated there.
                setGameValuesComp(_tmp);
                _panel.SetActive(true);
                GameGlobals.levelCompleted.SetActive(true);
                // Writing 1 under the next level's key unlocks it; for example, _level 3 writes
                // "Level4".
                PlayerPrefs.SetInt("Level" + (_level + 1).ToString(), 1);
                PlayerPrefs.Save();
                GameGlobals.mainGameState = GameGlobals.MainGameState.END;
            }
            // Runs after any state change this frame, so the player components pick up the
            // disabled flag on the following frame's call.
            playerMainControl();
        } else if (GameGlobals.mainGameState == GameGlobals.MainGameState.GAME_OVER) {
            // GAME_OVER and END keep forcing the player disabled each frame, so the player
            // components stay off even if something else turns them back on.
            GameGlobals.playerDisabled = true;
            GameGlobals.playerMouseLook.enabled = false;
            playerMainControl();
        } else if (GameGlobals.mainGameState == GameGlobals.MainGameState.END) {
            GameGlobals.playerDisabled = true;
            GameGlobals.playerMouseLook.enabled = false;
            playerMainControl();
        }
    }

    /// <summary>
    /// Counts GameGlobals.gameTime down by real frame time and shows it rounded, for example 12.4
    /// as "12 s". Once time runs out the clock is held at 0, and Die is called on every frame this
    /// method runs until the state leaves MAIN.
    /// </summary>
    void gameTimer () {
        GameGlobals.gameTime -= Time.deltaTime;
        if (GameGlobals.gameTime <= 0.0f) {
            GameGlobals.player.GetComponent<PlayerDamage>().Die();			
            GameGlobals.gameTime = 0.0f;
        }
        _timeLeftTxt.text = Mathf.RoundToInt(GameGlobals.gameTime).ToString() + " s";
    }

    /// <summary>
    /// Adds this run's money times CashDouble to the saved "Cash" total. It keeps "Score"+_level as
    /// the highest score so far, and a missing key reads as 0. The best score is then shown on the
    /// failure panel.
    /// </summary>
    private void setGameValues(){
        PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + _sManage.Money * PlayerPrefs.GetInt("CashDouble"));
        if(PlayerPrefs.GetInt("Score" + _level.ToString()) < _sManage.currentScore){
            PlayerPrefs.SetInt("Score" + _level.ToString(), _sManage.currentScore);
        }
        _lvbestContentTxt.text = PlayerPrefs.GetInt("Score" + _level.ToString()).ToString();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The parameter _time hides the field of the same name, so inside this method it is the
    /// clamped remaining seconds, not the level's starting time.
    /// </summary>
    private void setGameValuesComp(int _time){
        PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + (_sManage.Money + 100 + _time * 2) * PlayerPrefs.GetInt("CashDouble"));
        if(PlayerPrefs.GetInt("Score" + _level.ToString()) < _sManage.currentScore + 240 + _time * 3){
            PlayerPrefs.SetInt("Score" + _level.ToString(), _sManage.currentScore + 240 + _time * 3);
        }
        _lcbestContentTxt.text = PlayerPrefs.GetInt("Score" + _level.ToString()).ToString();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Hides all the touch controls together; used whenever a panel covers gameplay or the level
    /// ends.
    /// </summary>
    private void offControlButtons(){
        GameGlobals.touchpad.SetActive(false);
        GameGlobals.joystick.SetActive(false);
        GameGlobals.buttonAttack.SetActive(false);
        GameGlobals.buttonReload.SetActive(false);
        GameGlobals.buttonFlashlight.SetActive(false);
        GameGlobals.buttonSwitch.SetActive(false);
        GameGlobals.buttonAim.SetActive(false);
    }
    /// <summary>
    /// The flashlight button appears only when the FlashLight pref is 1, which Awake sets for every
    /// level except level 1.
    /// </summary>
    private void onControlButtons(){
        GameGlobals.touchpad.SetActive(true);
        GameGlobals.joystick.SetActive(true);
        GameGlobals.buttonAttack.SetActive(true);
        GameGlobals.buttonReload.SetActive(true);
        if(PlayerPrefs.GetInt("FlashLight") == 1){
            GameGlobals.buttonFlashlight.SetActive(true);
        }
        GameGlobals.buttonSwitch.SetActive(true);
        GameGlobals.buttonAim.SetActive(true);
    }

    /// <summary>
    /// Appends digits while the entry is shorter than 4 characters; each call adds
    /// number.ToString(), so "12" plus 7 becomes "127".
    /// </summary>
    public void eventPasswordAdd (int number) {
        if(_password.text.Length < 4){
            _password.text = _password.text + number.ToString();
        }
    }
    public void eventPasswordClean () {
        _password.text = string.Empty;
    }
    /// <summary>
    /// A correct code disables the player and zombies, then sets MAIN with gameEnd true, so the
    /// next Update runs the completion branch. A wrong code plays the error sound and clears the
    /// entry.
    /// </summary>
    public void eventOkPassword (AudioSource aSource) {
        if (_password.text.Equals(PlayerPrefs.GetString("Level" + _level + "Pass"))) {
            aSource.PlayOneShot(correctSound);
            disablePlayer();
            GameGlobals.mainGameState = GameGlobals.MainGameState.MAIN;
            GameGlobals.gameEnd = true;
        } else {
            aSource.PlayOneShot(wrongSound);
            eventPasswordClean();
        }
    }
    /// <summary>
    /// Works like eventPause but leaves Time.timeScale alone; the PAUSE state is what stops
    /// gameTimer while the keypad is open.
    /// </summary>
    public void openPasswordScreen () {
        _panel.SetActive(true);
        GameGlobals.playerDisabled = true;
        GameGlobals.mainGameState = GameGlobals.MainGameState.PAUSE;
        GameGlobals.hudS.SetActive(false);
        GameGlobals.killed.SetActive(false);
        GameGlobals.keys.SetActive(false);
        offControlButtons();
        CrossHair.gameState = false;
        GameGlobals.passwordScreen.SetActive(true);
    }
    /// <summary>
    /// Undoes openPasswordScreen and restores the Keys panel only for collectible level types, the
    /// same rule used in Update and eventContinue.
    /// </summary>
    public void closePasswordScreen () {
        _panel.SetActive(false);
        GameGlobals.passwordScreen.SetActive(false);
        GameGlobals.playerDisabled = false;
        GameGlobals.hudS.SetActive(true);
        GameGlobals.killed.SetActive(true);
        if (levelType != LevelType.NONE && levelType != LevelType.HAS_PASS) {
            GameGlobals.keys.SetActive(true);
        }

        onControlButtons();
        CrossHair.gameState = true;
        GameGlobals.mainGameState = GameGlobals.MainGameState.MAIN;
    }
    /// <summary>
    /// Hides the overlays that can lead here and shows the loading screen before starting the load;
    /// level is passed to SceneManager.LoadSceneAsync as a build index.
    /// </summary>
    public void ClickAsync(int level){
        GameGlobals.pauseMenu.SetActive(false);
        GameGlobals.levelFailed.SetActive(false);
        GameGlobals.levelCompleted.SetActive(false);
        _panel.SetActive(true);
        _loading.SetActive(true);
        StartCoroutine(LoadLevelWithBar(level));
    }

    /// <summary>
    /// Copies the load progress to the bar on each frame until the operation reports isDone.
    /// </summary>
    System.Collections.IEnumerator LoadLevelWithBar(int level){
        _async = SceneManager.LoadSceneAsync(level);
        while(!_async.isDone){
            _loadingBar.value = _async.progress;
            yield return null;
        }
    }
    /// <summary>
    /// Freezes play by setting Time.timeScale to 0.0001, which eventContinue and Awake set back to
    /// 1, and by switching to PAUSE, which stops the clock.
    /// </summary>
    public void eventPause () {
        _panel.SetActive(true);
        GameGlobals.playerDisabled = true;
        GameGlobals.mainGameState = GameGlobals.MainGameState.PAUSE;
        GameGlobals.hudS.SetActive(false);
        GameGlobals.killed.SetActive(false);
        GameGlobals.keys.SetActive(false);
        offControlButtons();
        CrossHair.gameState = false;
        GameGlobals.pauseMenu.SetActive(true);
        Time.timeScale = 0.0001f;
    }
    /// <summary>
    /// Must restore timeScale, the HUD, the controls and the MAIN state together; leaving out any
    /// of these leaves the game half-paused.
    /// </summary>
    public void eventContinue () {
        _panel.SetActive(false);
        Time.timeScale = 1.0f;
        GameGlobals.pauseMenu.SetActive(false);
        GameGlobals.playerDisabled = false;
        GameGlobals.hudS.SetActive(true);
        GameGlobals.killed.SetActive(true);
        if (levelType != LevelType.NONE && levelType != LevelType.HAS_PASS) {
            GameGlobals.keys.SetActive(true);
        }

        onControlButtons();
        CrossHair.gameState = true;
        GameGlobals.mainGameState = GameGlobals.MainGameState.MAIN;
    }
    public void eventSettings () {
        GameGlobals.pauseMenu.SetActive(false);
        GameGlobals.settingsMenu.SetActive(true);
    }
    /// <summary>
    /// Opens the quit confirmation; eventQuitNo returns to the pause menu.
    /// </summary>
    public void eventQuit () {
        GameGlobals.pauseMenu.SetActive(false);
        GameGlobals.quitScreen.SetActive(true);
    }
    public void eventQuitYes () {
        Application.Quit();
    }
    public void eventQuitNo () {
        GameGlobals.quitScreen.SetActive(false);
        GameGlobals.pauseMenu.SetActive(true);
    }
    public void eventURL(string _url){
        Application.OpenURL(_url);
    }
    /// <summary>
    /// Cycles 0 → 1 → 0 and updates only the label; the volume changes only when the settings are
    /// saved.
    /// </summary>
    public void eventAudio () {
        _audioSetting++;
        _audioSetting = _audioSetting > 1 ? 0 : _audioSetting;
        _txt_SOnOff.text = _audioSetting == 0 ? _xmlReader._txtOff : _xmlReader._txtOn;
    }
    public void eventBackSettings () {
        // Back reverts the audio volume, the controls and the audio label to the stored
        // preferences, dropping unsaved changes.
        changeSettings(false);
        setSettingValues();
        _txt_SOnOff.text = _audioSetting == 0 ? _xmlReader._txtOff : _xmlReader._txtOn;
        GameGlobals.pauseMenu.SetActive(true);
        GameGlobals.settingsMenu.SetActive(false);
    }
    /// <summary>
    /// Applies the pending audio choice to AudioListener.volume, then writes both audio and
    /// sensitivity to PlayerPrefs.
    /// </summary>
    public void eventSaveSetting () {
        changeSettings(true);
        setSettingValuesSave();
        GameGlobals.pauseMenu.SetActive(true);
        GameGlobals.settingsMenu.SetActive(false);
    }
    /// <summary>
    /// Loads the stored settings into the pending value and the slider. Missing keys read as 0, so
    /// with no saved prefs the audio shows as off.
    /// </summary>
    private void setSettingValues () {
        _audioSetting = PlayerPrefs.GetInt("audio");
        _slideSens.value = PlayerPrefs.GetFloat("sensitivity");
    }
    private void setSettingValuesSave () {
        PlayerPrefs.SetInt("audio", _audioSetting);
        PlayerPrefs.SetFloat("sensitivity", _slideSens.value);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Volume is always 0 or 1. save=true uses the pending choice, and save=false re-reads the
    /// stored "audio" pref.
    /// </summary>
    private void changeSettings (bool save) {
        if(save){
            AudioListener.volume = _audioSetting == 0 ? 0 : 1;
        }else{
            AudioListener.volume = PlayerPrefs.GetInt("audio") == 0 ? 0 : 1;
        }
    }
    /// <summary>
    /// Only changes the state; the next MAIN frame in Update is what turns on the HUD and the
    /// controls.
    /// </summary>
    public void eventOKInfo () {
        GameGlobals.mainGameState = GameGlobals.MainGameState.MAIN;
        _panel.SetActive(false);
        GameGlobals.info.SetActive(false);
    }

    /// <summary>
    /// Freezes every object tagged "Zombie": all MonoBehaviours on it and its children are disabled
    /// and its Animator is set to idle. Each tagged object must carry an Animator on itself.
    /// </summary>
    private void disableZombies () {
        GameObject[] zombies = GameObject.FindGameObjectsWithTag("Zombie");
        if (zombies.Length > 0) {
            for (int i = 0; i <zombies.Length; i++){
                Component[] components = zombies[i].GetComponentsInChildren(typeof(MonoBehaviour));
                foreach (Component component in components) {
                    MonoBehaviour mb = component as MonoBehaviour;
                    if (mb) {
                        mb.enabled = false;
                    }
                }
                zombies[i].GetComponent<Animator>().SetBool("idle", true);
                zombies[i].GetComponent<Animator>().SetInteger("IdleTo", -1);
            }
        }
    }
    /// <summary>
    /// Marks the player as no longer alive, disables every MonoBehaviour and hides every Renderer
    /// under "Player". PlayerDamage and PlayerRay are re-enabled only after the blanket disable, so
    /// that order must be kept.
    /// </summary>
    private void disablePlayer () {
        GameObject player = GameObject.Find("Player");
        player.GetComponent<PlayerDamage>().isLive = false;

        Component[] components = player.GetComponentsInChildren(typeof(MonoBehaviour));
        foreach (Component component in components) {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb) {
                mb.enabled = false;
            }
        }
		
        Renderer[] renderers = player.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers) {
            r.enabled = false;
        }

        player.GetComponent<PlayerDamage>().enabled = true;
        player.GetComponent<PlayerRay>().enabled = true;
        disableZombies();
    }
}
