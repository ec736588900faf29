/*
 * Runs the main menu scene: Awake finds every canvas panel and label by hierarchy path, applies
 * the stored audio and graphics levels, and hides everything, then Start shows either the
 * first-run language picker or the main menu. The public event methods are button handlers that
 * switch panels on and off and read or write PlayerPrefs keys for settings, cash, and each
 * weapon's price, damage, unlock and selection flags. Settings are edited as pending fields,
 * applied and stored on save, and reloaded from PlayerPrefs on back. The weapon screens lead from
 * melee selection to gun selection to the level list, and after each change lockUnlock and
 * setDamageTxt redraw the state of the weapon on show. Localized strings are read from the
 * xmlReader component and copied into labels by setTexts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every lookup in Awake goes by scene path or child name, so renaming or moving a panel makes the
/// matching Find return null, and the GetComponent or SetActive call after it then throws.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    [HideInInspector]
    static public bool _levelOnOff;
    [HideInInspector]
    public xmlReader _xmlReader;

    // Global Variable
    private int _audioSetting, _gfxSetting, _meleeIndex, _gunIndex, _unlockType;
    /// <summary>
    /// Component on the main camera; changeSettings enables it only at graphics level 3.
    /// </summary>
    private FXAA _ant;
    /// <summary>
    /// Its value is loaded from and saved to the "sensitivity" key, so Back discards slider moves
    /// that were not saved.
    /// </summary>
    public Slider _slideSens;
    
    // Main Canvas Panels
    private GameObject _mainMenu;
    private GameObject _languagesScreen;
    private GameObject _quitMenu;
    private GameObject _socialButtons;
    private GameObject _cash;
    private GameObject _market;
    private GameObject _meleeWeaponSelect;
    private GameObject _gunWeaponSelect;
    private GameObject _settingsMenu;
    private GameObject _levels;
    private GameObject _playMelee;
    private GameObject _playGun;
    private GameObject _warningNot;
    private GameObject _warningCont;
    private GameObject _panel;
    
    // Text UI items
    private Text _txt_MMPlay;                                                       // main menu   play                                             
    private Text _txt_MMSettings;                                                   // main menu   settings
    private Text _txt_MMHighScores;                                                 // main menu   highscores
    private Text _txt_MMExit;                                                       // main menu   exit
    private Text _txt_QYes;                                                         // quit        yes
    private Text _txt_QNo;                                                          // quit        no
    private Text _txt_QContent;                                                     // quit        content
    private Text _txt_STitle;                                                       // setting     title
    private Text _txt_SAudio;                                                       // setting     audio    
    private Text _txt_SOnOff;                                                       // setting     audio on-off
    private Text _txt_SLanguage;                                                    // setting     language
    private Text _txt_SLangName;                                                    // setting     language name
    private Text _txt_SGfx;                                                         // setting     gfx
    private Text _txt_SGQuality;                                                    // setting     gfx quality Low, Med etc..
    private Text _txt_SSensitivity;                                                 // setting     sensitivity
    private Text _txt_SSave;                                                        // setting     save button
    private Text _txt_SBack;                                                        // setting     back button
    private Text _txt_MeleePlay;                                                    // melee       play
    private Text _txt_MeleeBack;                                                    // melee       back
    private Text _txt_MeleeUnlock;                                                  // melee       unlock
    private Text _txt_MeleeSelect;                                                  // melee       select
    private Text _txt_MeleeSelected;                                                // melee       selected
    private Text _txt_GunPlay;                                                      // Gun         play
    private Text _txt_GunBack;                                                      // Gun         back
    private Text _txt_GunUnlock;                                                    // Gun         unlock
    private Text _txt_GunSelect;                                                    // Gun         select
    private Text _txt_GunSelected;                                                  // Gun         selected
    private Text _txt_backLevels;                                                   // level       back
    private Text _txt_totalScore;                                                   // top right   point text
    private Text _txt_cash;                                                         // top right   cashValue
    private Text _txt_warningNot;                                                   // warning     not have money
    private Text _txt_warningCont;                                                  // warning     have money
    private Text _txt_warningBack;                                                  // warning     back
    private Text _txt_warningYes;                                                   // warning     yes
    private Text _txt_warningNo;                                                    // warning     no
    private Text _meleeDamage;                                                      // melee       damage

    // Other Component
    private GameObject _meleeLock, _meleeUnlock, _meleeSelect, _meleeSelected;      // melee item  lock, unlock, select and selected
    private Text _gunDamage, _gunAmmo;                                              // gun         damage and ammo
    private GameObject _gunLock, _gunUnlock, _gunSelect, _gunSelected;              // gun         lock, unlock, select and selected
    private GameObject _flashLight;                                                 // flashlight
    //
    [HideInInspector]
    public enum weaponType { _melee, _gun }; // no using enum variable
    [SerializeField]
    private GameObject[] _meleeWeapons, _gunWeapons;                                // weapon list

    /// <summary>
    /// The order of steps matters. xmlReader must be found before setSettingValues writes the
    /// stored language into it. The camera's filter must be found before changeSettings("gfx") uses
    /// it. The weapon child objects must be found before offAllComponents touches them.
    /// </summary>
    private void Awake()
    {
        _unlockType = 0;
        _xmlReader = GameObject.Find("Main").GetComponent<xmlReader>();
        _flashLight = GameObject.Find("flashlight");
        _ant = GameObject.Find("MainCamera").GetComponent<FXAA>();
        // Uses the stored selections as the starting positions, so each selection screen opens on
        // the weapon chosen last.
        findIndexes();
        setSettingValues();
        // Applies the stored audio and graphics levels at launch, before any menu is drawn.
        changeSettings("audio");
        changeSettings("gfx");
        _mainMenu = GameObject.Find("MainCanvas/MainMenu");
        _languagesScreen = GameObject.Find("MainCanvas/Languages");
        _quitMenu = GameObject.Find("MainCanvas/Quit");
        _socialButtons = GameObject.Find("MainCanvas/SocialButtons");
        _cash = GameObject.Find("MainCanvas/Cash");
        _market = GameObject.Find("MainCanvas/Market");
        _meleeWeaponSelect = GameObject.Find("MainCanvas/MeleeWeaponSelect");
        _gunWeaponSelect = GameObject.Find("MainCanvas/GunWeaponSelect");
        _settingsMenu = GameObject.Find("MainCanvas/Settings");
        _levels = GameObject.Find("MainCanvas/Levels");
        _playMelee = GameObject.Find("MainCanvas/MeleeWeaponSelect/Play");
        _playGun = GameObject.Find("MainCanvas/GunWeaponSelect/Play");
        _warningNot = GameObject.Find("MainCanvas/WarningNot");
        _warningCont = GameObject.Find("MainCanvas/WarningCont");
        _panel = GameObject.Find("MainCanvas/Panel");

        // These are looked up relative to the two weapon panels, so they stay valid while the
        // panels are inactive. The GameObject.Find calls above need active objects.
        _meleeDamage = _meleeWeaponSelect.transform.Find("Damage").GetComponent<Text>();
        _meleeLock = _meleeWeaponSelect.transform.Find("Lock").gameObject;
        _meleeUnlock = _meleeWeaponSelect.transform.Find("Unlock").gameObject;
        _meleeSelect = _meleeWeaponSelect.transform.Find("Select").gameObject;
        _meleeSelected = _meleeWeaponSelect.transform.Find("Selected").gameObject;
        _gunDamage = _gunWeaponSelect.transform.Find("Damage").GetComponent<Text>();
        _gunAmmo = _gunWeaponSelect.transform.Find("Ammo").GetComponent<Text>();
        _gunLock = _gunWeaponSelect.transform.Find("Lock").gameObject;
        _gunUnlock = _gunWeaponSelect.transform.Find("Unlock").gameObject;
        _gunSelect = _gunWeaponSelect.transform.Find("Select").gameObject;
        _gunSelected = _gunWeaponSelect.transform.Find("Selected").gameObject;

        _txt_MMPlay = GameObject.Find("MainCanvas/MainMenu/Play/Text").GetComponent<Text>();
        _txt_MMSettings = GameObject.Find("MainCanvas/MainMenu/Settings/Text").GetComponent<Text>();
        _txt_MMHighScores = GameObject.Find("MainCanvas/MainMenu/Highscores/Text").GetComponent<Text>();
        _txt_MMExit = GameObject.Find("MainCanvas/MainMenu/Exit/Text").GetComponent<Text>();
        _txt_QContent = GameObject.Find("MainCanvas/Quit/Title").GetComponent<Text>();
        _txt_QYes = GameObject.Find("MainCanvas/Quit/Yes/Text").GetComponent<Text>();
        _txt_QNo = GameObject.Find("MainCanvas/Quit/No/Text").GetComponent<Text>();
        _txt_STitle = GameObject.Find("MainCanvas/Settings/Container/Title").GetComponent<Text>();
        _txt_SAudio = GameObject.Find("MainCanvas/Settings/Container/AudioSettings/title").GetComponent<Text>();
        _txt_SOnOff = GameObject.Find("MainCanvas/Settings/Container/AudioSettings/Button/Text").GetComponent<Text>();
        _txt_SLanguage = GameObject.Find("MainCanvas/Settings/Container/LangSettings/title").GetComponent<Text>();
        _txt_SLangName = GameObject.Find("MainCanvas/Settings/Container/LangSettings/Button/Text").GetComponent<Text>();
        _txt_SGfx = GameObject.Find("MainCanvas/Settings/Container/GFXSettings/title").GetComponent<Text>();
        _txt_SGQuality = GameObject.Find("MainCanvas/Settings/Container/GFXSettings/Button/Text").GetComponent<Text>();
        _txt_SSensitivity = GameObject.Find("MainCanvas/Settings/Container/Sensitivity/title").GetComponent<Text>();
        _txt_SSave = GameObject.Find("MainCanvas/Settings/Save/Text").GetComponent<Text>();
        _txt_SBack = GameObject.Find("MainCanvas/Settings/Back/Text").GetComponent<Text>();
        _txt_MeleePlay = GameObject.Find("MainCanvas/MeleeWeaponSelect/Play/Text").GetComponent<Text>();
        _txt_MeleeBack = GameObject.Find("MainCanvas/MeleeWeaponSelect/Back/Text").GetComponent<Text>();
        _txt_MeleeUnlock = GameObject.Find("MainCanvas/MeleeWeaponSelect/Unlock/Text").GetComponent<Text>();
        _txt_MeleeSelect = GameObject.Find("MainCanvas/MeleeWeaponSelect/Select/Text").GetComponent<Text>();
        _txt_MeleeSelected = GameObject.Find("MainCanvas/MeleeWeaponSelect/Selected").GetComponent<Text>();

        _txt_GunPlay = GameObject.Find("MainCanvas/GunWeaponSelect/Play/Text").GetComponent<Text>();
        _txt_GunBack = GameObject.Find("MainCanvas/GunWeaponSelect/Back/Text").GetComponent<Text>();
        _txt_GunUnlock = GameObject.Find("MainCanvas/GunWeaponSelect/Unlock/Text").GetComponent<Text>();
        _txt_GunSelect = GameObject.Find("MainCanvas/GunWeaponSelect/Select/Text").GetComponent<Text>();
        _txt_GunSelected = GameObject.Find("MainCanvas/GunWeaponSelect/Selected").GetComponent<Text>();
        _txt_backLevels = GameObject.Find("MainCanvas/Levels/Back/Text").GetComponent<Text>();
        _txt_totalScore = GameObject.Find("MainCanvas/Cash/totalScore").GetComponent<Text>();
        _txt_cash = GameObject.Find("MainCanvas/Cash/cashValue").GetComponent<Text>();
        _txt_warningNot = GameObject.Find("MainCanvas/WarningNot/Content").GetComponent<Text>();
        _txt_warningBack = GameObject.Find("MainCanvas/WarningNot/Back/Text").GetComponent<Text>();
        _txt_warningCont = GameObject.Find("MainCanvas/WarningCont/Content").GetComponent<Text>();
        _txt_warningYes = GameObject.Find("MainCanvas/WarningCont/Yes/Text").GetComponent<Text>();
        _txt_warningNo = GameObject.Find("MainCanvas/WarningCont/No/Text").GetComponent<Text>();

        // Starts from a fully hidden canvas, and Start then decides which panels to show.
        offAllComponents();
        _levelOnOff = false;
        _flashLight.SetActive(false);
        _mainMenu.SetActive(false);
        _languagesScreen.SetActive(false);
        _quitMenu.SetActive(false);
        _socialButtons.SetActive(false);
        _cash.SetActive(false);
        _market.SetActive(false);
        _meleeWeaponSelect.SetActive(false);
        _gunWeaponSelect.SetActive(false);
        _settingsMenu.SetActive(false);
        _levels.SetActive(false);
        _playMelee.SetActive(false);
        _playGun.SetActive(false);
        _warningNot.SetActive(false);
        _warningCont.SetActive(false);
        _panel.SetActive(false);
    }

    // Showing firstRun or main menu
    void Start ()
    {
        setTexts();
        // A missing key reads as 0, so a fresh install opens the language picker. eventSelectLang
        // then writes 1.
        if (PlayerPrefs.GetInt("firstRun") == 0)
        {
            _panel.SetActive(true);
            _languagesScreen.SetActive(true);
        }
        else
        {
            _mainMenu.SetActive(true);
            _socialButtons.SetActive(true);
            _cash.SetActive(true);
            _market.SetActive(true);
        }
    }

    public void eventMainPlay()
    {
        // Hides any weapon preview and status buttons left over from an earlier visit before the
        // melee screen is built for the current index.
        offWeapons();
        offAllComponents();
        _mainMenu.SetActive(false);
        _socialButtons.SetActive(false);
        _gunWeaponSelect.SetActive(false);
        _panel.SetActive(true);
        _meleeWeaponSelect.SetActive(true);
        // lockUnlock chooses which Lock, Unlock, Select or Selected controls to show. setDamageTxt
        // fills in the damage label for _meleeIndex.
        lockUnlock(true);
        setDamageTxt(true);
        _flashLight.SetActive(true);
        _meleeWeapons[_meleeIndex].SetActive(true);
    }

    public void eventSettings()
    {
        _mainMenu.SetActive(false);
        _socialButtons.SetActive(false);
        _panel.SetActive(true);
        _settingsMenu.SetActive(true);
    }

    /// <summary>
    /// Reloads the stored settings, so changes not saved are dropped from the pending values, and
    /// redraws the labels from them.
    /// </summary>
    public void eventBackSettings()
    {
        setSettingValues();
        // xmlReader reloads its strings for the restored language before setTexts copies them.
        // Without this, labels would stay in a language picked with eventLang but never saved.
        _xmlReader.setTexts();
        setTexts();
        _settingsMenu.SetActive(false);
        _panel.SetActive(false);
        _mainMenu.SetActive(true);
        _socialButtons.SetActive(true);
    }

    public void eventSaveSetting()
    {
        // Audio is applied at once from the pending value. Graphics below is applied only when the
        // level differs from the stored one.
        changeSettings("audio");
        _settingsMenu.SetActive(false);
        _panel.SetActive(false);
        _mainMenu.SetActive(true);
        _socialButtons.SetActive(true);
        // This comparison must run before setSettingValuesSave writes "gfx". Afterwards the two
        // values would always match, and a changed level would never be applied.
        if (_gfxSetting != PlayerPrefs.GetInt("gfx"))
        {
            changeSettings("gfx");
        }
        setSettingValuesSave();
    }

    public void eventAudio()
    {
        // Toggles between 0 and 1. From 1 the value becomes 2, and the check below wraps it back
        // to 0 (off).
        _audioSetting++;
        _audioSetting = _audioSetting > 1 ? 0 : _audioSetting;
        _txt_SOnOff.text = _audioSetting == 0 ? _xmlReader._txtOff : _xmlReader._txtOn;
    }

    public void eventGFX()
    {
        // Cycles 0 to 3. From 3 the value becomes 4 and wraps to 0, which shows the Low label.
        // Only the label changes here; quality is applied on save.
        _gfxSetting++;
        _gfxSetting = _gfxSetting > 3 ? 0 : _gfxSetting;
        if (_gfxSetting == 3)
        {
            _txt_SGQuality.text = _xmlReader._txtVeryHigh;
        }
        else if (_gfxSetting == 2)
        {
            _txt_SGQuality.text = _xmlReader._txtHigh;
        }
        else if (_gfxSetting == 1)
        {
            _txt_SGQuality.text = _xmlReader._txtMedium;
        }
        else
        {
            _txt_SGQuality.text = _xmlReader._txtLow;
        }
    }

    public void eventLang()
    {
        // Toggles between languages 0 and 1. The strings and labels change at once, but the choice
        // is stored only by eventSaveSetting.
        _xmlReader._currentLanguage++;
        _xmlReader._currentLanguage = _xmlReader._currentLanguage > 1 ? 0 : _xmlReader._currentLanguage;
        _xmlReader.setTexts();
        setTexts();
    }      

    /// <summary>
    /// First-run language choice. It stores the language and marks the first run as done, so Start
    /// shows the main menu from then on, and stores the first run's unlocked level, health, cash and
    /// battery factors and weapon figures.
    /// </summary>
    public void eventSelectLang(int langIndex)
    {
        _xmlReader._currentLanguage = langIndex;
        _xmlReader.setTexts();
        setTexts();
        _panel.SetActive(false);
        _languagesScreen.SetActive(false);
        _mainMenu.SetActive(true);
        _socialButtons.SetActive(true);
        _cash.SetActive(true);
        _market.SetActive(true);
        // After this, Start takes the main-menu branch on every later launch.
        PlayerPrefs.SetInt("firstRun", 1);
        PlayerPrefs.SetInt("lang", _xmlReader._currentLanguage);
        PlayerPrefs.SetInt("Level1", 1);
        PlayerPrefs.SetInt("healthCoef", 1);
        PlayerPrefs.SetInt("CashDouble", 1);
        PlayerPrefs.SetFloat("batteryPower", 1f);
        // Default figures by position. Melee i costs i*500 and deals 20+i*10, so melee 0 is free
        // with damage 20 and melee 2 costs 1000 with damage 40. No Unlock keys are written, so
        // lockUnlock shows every weapon as locked until it is bought.
        for (int i = 0; i < _meleeWeapons.Length; i++)
        {
            PlayerPrefs.SetInt("melee" + i + "Price", i * 500);
            PlayerPrefs.SetInt("melee" + i + "Damage", 20 + i * 10);
        }
        for (int i = 0; i < _gunWeapons.Length; i++)
        {
            PlayerPrefs.SetInt("gun" + i + "Price", i * 1000);
            PlayerPrefs.SetInt("gun" + i + "Damage", 30 + i * 10);
            // Gun i gets 30 rounds and a Mag value of 2. setDamageTxt shows this as "30 x 3"
            // because it adds one to Mag.
            PlayerPrefs.SetInt("gun" + i + "Ammo", 30);
            PlayerPrefs.SetInt("gun" + i + "Mag", 2);
        }
        PlayerPrefs.Save();
    }

    public void eventMeleePlay()
    {
        // Moves from the melee screen to the gun screen. The gun preview is shown at the stored or
        // last browsed _gunIndex.
        offWeapons();
        offAllComponents();
        _meleeWeaponSelect.SetActive(false);
        _gunWeaponSelect.SetActive(true);
        _gunWeapons[_gunIndex].SetActive(true);
        lockUnlock(false);
        setDamageTxt(false);
    }

    public void eventGunPlay()
    { 
        offWeapons();
        offAllComponents();
        _gunWeaponSelect.SetActive(false);
        // Leaves the gun screen for the level list and raises the static flag that marks the list
        // as open.
        _levelOnOff = true;
        _levels.SetActive(true);
    }

    public void eventUnlock(int type)
    {
        // Type 0 checks the melee weapon on show, any other value the gun on show. The selection
        // panel is hidden, and either the affordable confirmation or the not-enough-cash notice is
        // opened. weaponWarningControl also fills in that notice's text.
        if (type == 0)
        {
            _meleeWeaponSelect.SetActive(false);
            if (weaponWarningControl(_meleeIndex, 0))
            {
                _warningCont.SetActive(true);
            }
            else
            {
                _warningNot.SetActive(true);
            }
            // Saved so that eventUnlockBack, eventUnlockYes and eventUnlockNo reopen the same
            // selection screen.
            _unlockType = 0;
        }
        else
        {
            _gunWeaponSelect.SetActive(false);
            if (weaponWarningControl(_gunIndex, 1))
            {
                _warningCont.SetActive(true);
            }
            else
            {
                _warningNot.SetActive(true);
            }
            _unlockType = 1;
        }
    }

    public void eventUnlockBack()
    {
        // Closes the not-enough-cash notice and returns to the screen that opened it.
        if (_unlockType == 0)
        {
            _warningNot.SetActive(false);
            _meleeWeaponSelect.SetActive(true);
        }
        else
        {
            _warningNot.SetActive(false);
            _gunWeaponSelect.SetActive(true);
        }
    }

    public void eventUnlockYes()
    {
        if (_unlockType == 0)
        {
            // buyWeapon must run before lockUnlock so the stored Unlock flag is already 1. The
            // Lock and Unlock buttons are then replaced by Select.
            buyWeapon(_unlockType);
            lockUnlock(true);
            setDamageTxt(true);
            _warningCont.SetActive(false);
            _meleeWeaponSelect.SetActive(true);
        }
        else
        {
            buyWeapon(_unlockType);
            lockUnlock(false);
            setDamageTxt(false);
            _warningCont.SetActive(false);
            _gunWeaponSelect.SetActive(true);
        }
        // Shows the reduced balance that buyWeapon stored.
        _txt_cash.text = PlayerPrefs.GetInt("Cash").ToString();
    }

    public void eventUnlockNo()
    {
        // Closes the confirmation without buying and returns to the selection screen it came from.
        if (_unlockType == 0)
        {
            _warningCont.SetActive(false);
            _meleeWeaponSelect.SetActive(true);
        }
        else
        {
            _warningCont.SetActive(false);
            _gunWeaponSelect.SetActive(true);
        }
    }

    public void eventBack(int type)
    {
        // Type 0 leaves melee selection for the main menu. Type 1 leaves gun selection for melee
        // selection. Any other value leaves the level list for gun selection and clears the list's
        // open flag.
        if (type == 0)
        {
            offWeapons();
            offAllComponents();
            _meleeWeaponSelect.SetActive(false);
            _panel.SetActive(false);
            _mainMenu.SetActive(true);
            _socialButtons.SetActive(true);
        }
        else if (type == 1)
        {
            offWeapons();
            offAllComponents();
            _gunWeaponSelect.SetActive(false);
            _meleeWeaponSelect.SetActive(true);
            lockUnlock(true);
            setDamageTxt(true);
            _meleeWeapons[_meleeIndex].SetActive(true);
        }
        else
        {
            offWeapons();
            offAllComponents();
            _levelOnOff = false;
            _levels.SetActive(false);
            _gunWeaponSelect.SetActive(true);
            lockUnlock(false);
            setDamageTxt(false);
            _gunWeapons[_gunIndex].SetActive(true);
        }
    }

    public void eventNext(int type)
    {
        // Clears the status controls of the weapon being left. lockUnlock then redraws them for
        // the new one.
        offAllComponents();
        if (type == 0)
        {
            _meleeWeapons[_meleeIndex].SetActive(false);
            _meleeIndex++;
            // Wraps forward. With 4 melee weapons, index 3 becomes 4 and is reset to 0.
            _meleeIndex = _meleeIndex == _meleeWeapons.Length ? 0 : _meleeIndex;
            _meleeWeapons[_meleeIndex].SetActive(true);
            lockUnlock(true);
            setDamageTxt(true);
        }
        else
        {
            _gunWeapons[_gunIndex].SetActive(false);
            _gunIndex++;
            _gunIndex = _gunIndex == _gunWeapons.Length ? 0 : _gunIndex;
            _gunWeapons[_gunIndex].SetActive(true);
            lockUnlock(false);
            setDamageTxt(false);
        }
    }

    public void eventPrev(int type)
    {
        offAllComponents();
        if (type == 0)
        {
            _meleeWeapons[_meleeIndex].SetActive(false);
            _meleeIndex--;
            // Wraps backward. Index 0 becomes -1 and is set to Length-1, which is 3 for four
            // weapons.
            _meleeIndex = (_meleeIndex < 0) ? _meleeWeapons.Length - 1 : _meleeIndex;
            _meleeWeapons[_meleeIndex].SetActive(true);
            lockUnlock(true);
            setDamageTxt(true);
        }
        else
        {
            _gunWeapons[_gunIndex].SetActive(false);
            _gunIndex--;
            _gunIndex = (_gunIndex < 0) ? _gunWeapons.Length - 1 : _gunIndex;
            _gunWeapons[_gunIndex].SetActive(true);
            lockUnlock(false);
            setDamageTxt(false);
        }
    }

    public void eventSelect(int type)
    {       
        if (type == 0)
        {
            // The weapon on show becomes the chosen one. Lock, Unlock and Select are hidden, and
            // Selected and Play are shown.
            _meleeLock.SetActive(false);
            _meleeUnlock.SetActive(false);
            _meleeSelect.SetActive(false);
            // The old choice must be read before "meleeSelected" is overwritten. Its flag is set
            // to 0 so lockUnlock offers Select for it again. With no earlier choice the key reads
            // 0, so melee0's flag is the one cleared.
            PlayerPrefs.SetInt("melee" + PlayerPrefs.GetInt("meleeSelected") + "Selected", 0);
            PlayerPrefs.SetInt("meleeSelected", _meleeIndex);
            PlayerPrefs.SetInt("melee" + _meleeIndex + "Selected", 1);
            _meleeSelected.SetActive(true);
            _playMelee.SetActive(true);
        }
        else
        {
            _gunLock.SetActive(false);
            _gunUnlock.SetActive(false);
            _gunSelect.SetActive(false);
            PlayerPrefs.SetInt("gun" + PlayerPrefs.GetInt("gunSelected") + "Selected", 0);
            PlayerPrefs.SetInt("gunSelected", _gunIndex);
            PlayerPrefs.SetInt("gun" + _gunIndex + "Selected", 1);
            _gunSelected.SetActive(true);
            _playGun.SetActive(true);
        }
        // Saves at once, so the choice survives even if the app closes without another save.
        PlayerPrefs.Save();
    }

    public void eventQuit()
    {
        // Opens the quit confirmation over the dimming panel and hides the cash and market
        // overlays. eventQuitBack restores them.
        _cash.SetActive(false);
        _market.SetActive(false);
        _socialButtons.SetActive(false);
        _mainMenu.SetActive(false);
        _panel.SetActive(true);
        _quitMenu.SetActive(true);
    }

    public void eventQuitBack()
    {
        _quitMenu.SetActive(false);
        _panel.SetActive(false);
        _cash.SetActive(true);
        _market.SetActive(true);
        _socialButtons.SetActive(true);
        _mainMenu.SetActive(true);
    }

    public void eventQuitApp()
    {
        Application.Quit();
    }  

    public void eventURL( string _url)
    {
        // Opens whatever address the button passes in.
        Application.OpenURL(_url);
    }

    /// <summary>
    /// Returns true when the stored Cash covers the weapon's price, and writes the matching notice
    /// text. Only the label for the notice about to be shown is updated. Type 0 reads melee keys,
    /// any other value reads gun keys.
    /// </summary>
    private bool weaponWarningControl(int index, int type)
    {
        bool _statu;
        if (type == 0)
        {
            // Equal values count as affordable. With Cash 500 and a price of 500 the result is
            // true, and the confirmation is offered.
            if (PlayerPrefs.GetInt("Cash") < PlayerPrefs.GetInt("melee" + index + "Price"))
            {
                _txt_warningNot.text = _xmlReader._txtWarningNot + PlayerPrefs.GetInt("melee" + index + "Price").ToString() + " " + _xmlReader._txtCash;
                _statu = false;
            }
            else
            {
                // The text is the localized prefix, then the price, then a space and the localized
                // currency word.
                _txt_warningCont.text = _xmlReader._txtWarningCont + PlayerPrefs.GetInt("melee" + index + "Price").ToString() + " " + _xmlReader._txtCash;
                _statu = true;
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Cash") < PlayerPrefs.GetInt("gun" + index + "Price"))
            {
                _txt_warningNot.text = _xmlReader._txtWarningNot + PlayerPrefs.GetInt("gun" + index + "Price").ToString() + " " + _xmlReader._txtCash;
                _statu = false;
            }
            else
            {
                _statu = true;
                _txt_warningCont.text = _xmlReader._txtWarningCont + PlayerPrefs.GetInt("gun" + index + "Price").ToString() + " " + _xmlReader._txtCash;
            }
        }
        return _statu;
    }

    private void buyWeapon(int type)
    {
        // Cash is not checked here. eventUnlockYes is reached only from the confirmation, which
        // eventUnlock opens only when weaponWarningControl returned true. The selection screen is
        // hidden while the confirmation is up, so the index is still the one that was checked.
        int _Cash;
        if (type == 0)
        {
            _Cash = PlayerPrefs.GetInt("Cash") - PlayerPrefs.GetInt("melee" + _meleeIndex + "Price");
            PlayerPrefs.SetInt("melee" + _meleeIndex + "Unlock", 1);
            // Stores the unlock flag and the new balance, for example 1200 - 500 = 700, and saves
            // both together below.
            PlayerPrefs.SetInt("Cash", _Cash);
        }
        else
        {
            _Cash = PlayerPrefs.GetInt("Cash") - PlayerPrefs.GetInt("gun" + _gunIndex + "Price");
            PlayerPrefs.SetInt("gun" + _gunIndex + "Unlock", 1);
            PlayerPrefs.SetInt("Cash", _Cash);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Hides every preview in both lists, so callers can then show just the one they need.
    /// </summary>
    private void offWeapons()
    {
        for (int i = 0; i < _meleeWeapons.Length; i++)
        {
            _meleeWeapons[i].SetActive(false);
        }

        for (int i = 0; i < _gunWeapons.Length; i++)
        {
            _gunWeapons[i].SetActive(false);
        }
    }

    /// <summary>
    /// Keys that were never written read as 0, so both lists start on their first weapon.
    /// </summary>
    private void findIndexes()
    {
        _meleeIndex = PlayerPrefs.GetInt("meleeSelected");
        _gunIndex = PlayerPrefs.GetInt("gunSelected");
    }

    /// <summary>
    /// Overwrites the pending values with the stored ones. On a fresh install every key reads 0,
    /// which means audio off, Low graphics, language 0 and a slider value of 0.
    /// </summary>
    private void setSettingValues()
    {
        _audioSetting = PlayerPrefs.GetInt("audio");
        _gfxSetting = PlayerPrefs.GetInt("gfx");
        _xmlReader._currentLanguage = PlayerPrefs.GetInt("lang");
        _slideSens.value = PlayerPrefs.GetFloat("sensitivity");
    }

    /// <summary>
    /// Writes all four pending values and saves them. The graphics level was applied just before
    /// this by eventSaveSetting.
    /// </summary>
    private void setSettingValuesSave()
    {
        PlayerPrefs.SetInt("audio", _audioSetting);
        PlayerPrefs.SetInt("gfx", _gfxSetting);
        PlayerPrefs.SetInt("lang", _xmlReader._currentLanguage);
        PlayerPrefs.SetFloat("sensitivity", _slideSens.value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Applies the pending value rather than the stored one. "audio" sets the global listener
    /// volume to 0 or 1. Any other string goes to the graphics branch.
    /// </summary>
    private void changeSettings(string type)
    {
        if (type == "audio")
        {
            AudioListener.volume = (_audioSetting == 0) ? 0 : 1;
        }
        else
        {
            if (_gfxSetting == 3)
            {
                // Only the top level enables the camera filter and stores "filter" as 1. All lower
                // levels disable it and store 0.
                _ant.enabled = true;
                PlayerPrefs.SetInt("filter", 1);
                // The second argument false skips Unity's expensive quality changes, such as
                // anti-aliasing, when the level is switched.
                QualitySettings.SetQualityLevel(3, false);
            }
            else if (_gfxSetting == 2)
            {
                _ant.enabled = false;
                PlayerPrefs.SetInt("filter", 0);
                QualitySettings.SetQualityLevel(2, false);
            }
            else if (_gfxSetting == 1)
            {
                _ant.enabled = false;
                PlayerPrefs.SetInt("filter", 0);
                QualitySettings.SetQualityLevel(1, false);
            }
            else
            {
                _ant.enabled = false;
                PlayerPrefs.SetInt("filter", 0);
                QualitySettings.SetQualityLevel(0, false);
            }
            PlayerPrefs.Save();
            // Stops the device screen from dimming or sleeping while the app runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }

    /// <summary>
    /// true fills in the melee damage label for _meleeIndex. false fills in the gun damage and ammo
    /// labels for _gunIndex. Labels are enabled after they are written, because offAllComponents
    /// disables them.
    /// </summary>
    private void setDamageTxt(bool type)
    {
        if (type)
        {
            _meleeDamage.text = _xmlReader._txtDamage + PlayerPrefs.GetInt("melee" + _meleeIndex + "Damage").ToString();
            _meleeDamage.enabled = true;
        }
        else
        {
            _gunDamage.text = _xmlReader._txtDamage + PlayerPrefs.GetInt("gun" + _gunIndex + "Damage").ToString();
            // Shows rounds and magazine count, for example Ammo 30 and Mag 2 give "30 x 3".
            _gunAmmo.text = _xmlReader._txtAmmo + PlayerPrefs.GetInt("gun" + _gunIndex + "Ammo").ToString() + " x " + (PlayerPrefs.GetInt("gun" + _gunIndex + "Mag") + 1) .ToString();
            _gunDamage.enabled = true;
            _gunAmmo.enabled = true;
        }
    }

    /// <summary>
    /// Shows one of three states for the weapon on show. A weapon that is not unlocked shows Lock
    /// and Unlock. One that is unlocked and flagged as selected shows Selected and Play. One that
    /// is unlocked but not selected shows only Select.
    /// </summary>
    private void lockUnlock(bool type)
    {
        // Starts from a blank state so controls from the other list or the previous weapon do not
        // stay visible.
        offAllComponents();
        if (type)
        {
            if (PlayerPrefs.GetInt("melee" + _meleeIndex + "Unlock") == 0)
            {
                _meleeLock.SetActive(true);
                _meleeUnlock.SetActive(true);
            }
            else
            {
                if (PlayerPrefs.GetInt("melee" + _meleeIndex + "Selected") == 1)
                {
                    _meleeSelected.SetActive(true);
                    _playMelee.SetActive(true);
                }
                else
                {
                    _meleeSelect.SetActive(true);
                }
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("gun" + _gunIndex + "Unlock") == 0)
            {
                _gunLock.SetActive(true);
                _gunUnlock.SetActive(true);
            }
            else
            {
                if (PlayerPrefs.GetInt("gun" + _gunIndex + "Selected") == 1)
                {
                    _gunSelected.SetActive(true);
                    _playGun.SetActive(true);
                }
                else
                {
                    _gunSelect.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Hides the status controls and disables the stat labels of both lists. It needs the child
    /// references found in Awake, so it must not run before they are assigned.
    /// </summary>
    private void  offAllComponents()
    {
        _meleeDamage.enabled = false;
        _meleeLock.SetActive(false);
        _meleeUnlock.SetActive(false);
        _meleeSelect.SetActive(false);
        _meleeSelected.SetActive(false);
        _playGun.SetActive(false);
        _playMelee.SetActive(false);

        _gunDamage.enabled = false;
        _gunAmmo.enabled = false;
        _gunLock.SetActive(false);
        _gunUnlock.SetActive(false);
        _gunSelect.SetActive(false);
        _gunSelected.SetActive(false);
    }

    /// <summary>
    /// Public handler that hides the weapon previews, the flashlight and the menu panels, and
    /// clears the level-list flag. The language, quit and warning panels are left as they are.
    /// </summary>
    public void offMenu()
    {
        offWeapons();
        _flashLight.SetActive(false);
        _panel.SetActive(false);
        _mainMenu.SetActive(false);
        _socialButtons.SetActive(false);
        _cash.SetActive(false);
        _market.SetActive(false);
        _meleeWeaponSelect.SetActive(false);
        _gunWeaponSelect.SetActive(false);
        _settingsMenu.SetActive(false);
        _levelOnOff = false;
        _levels.SetActive(false);
    }

    /// <summary>
    /// Copies the current xmlReader strings into every label. Callers that change language run
    /// _xmlReader.setTexts first so the strings are already in the new language. The audio and
    /// graphics labels follow the pending fields, not the stored values.
    /// </summary>
    public void setTexts()
    {
        _txt_MMPlay.text = _xmlReader._txtPlay;
        _txt_MMSettings.text = _xmlReader._txtSettings;
        _txt_MMHighScores.text = _xmlReader._txtHighscores;
        _txt_MMExit.text = _xmlReader._txtExit;
        _txt_QContent.text = _xmlReader._txtQuitCont;
        _txt_QYes.text = _xmlReader._txtYes;
        _txt_QNo.text = _xmlReader._txtNo;
        _txt_STitle.text = _xmlReader._txtSettings;
        _txt_SAudio.text = _xmlReader._txtAudio;
        _txt_SOnOff.text = _audioSetting == 0 ? _xmlReader._txtOff : _xmlReader._txtOn;
        _txt_SLanguage.text = _xmlReader._txtLanguage;
        _txt_SLangName.text = _xmlReader._txtlanguageName;
        _txt_SGfx.text = _xmlReader._txtGfx;
        _txt_SSensitivity.text = _xmlReader._txtSensitivity;
        _txt_SSave.text = _xmlReader._txtSave;
        _txt_SBack.text = _xmlReader._txtBack;
        if (_gfxSetting == 3)
        {
            _txt_SGQuality.text = _xmlReader._txtVeryHigh;
        }
        else if (_gfxSetting == 2)
        {
            _txt_SGQuality.text = _xmlReader._txtHigh;
        }
        else if (_gfxSetting == 1)
        {
            _txt_SGQuality.text = _xmlReader._txtMedium;
        }
        else
        {
            _txt_SGQuality.text = _xmlReader._txtLow;
        }
        _txt_MeleePlay.text = _xmlReader._txtPlay;
        _txt_MeleeBack.text = _xmlReader._txtBack;
        _txt_MeleeUnlock.text = _xmlReader._txtUnlock;
        _txt_MeleeSelect.text = _xmlReader._txtSelect;
        _txt_MeleeSelected.text = _xmlReader._txtSelected;
        _txt_GunPlay.text = _xmlReader._txtPlay;
        _txt_GunBack.text = _xmlReader._txtBack;
        _txt_GunUnlock.text = _xmlReader._txtUnlock;
        _txt_GunSelect.text = _xmlReader._txtSelect;
        _txt_GunSelected.text = _xmlReader._txtSelected;
        _txt_backLevels.text = _xmlReader._txtBack;
        // The score shown is the sum from calcScore. Cash is read directly from PlayerPrefs.
        _txt_totalScore.text = _xmlReader._txtTotalScore + calcScore().ToString();
        _txt_cash.text = PlayerPrefs.GetInt("Cash").ToString();
        _txt_warningBack.text = _xmlReader._txtBack;
        _txt_warningYes.text = _xmlReader._txtYes;
        _txt_warningNo.text = _xmlReader._txtNo;
    }

    /// <summary>
    /// Adds up the keys "Score1" through "Score12". Missing keys add 0, so a fresh install shows a
    /// total of 0.
    /// </summary>
    private int calcScore()
    {
        int _score = 0;
        for (int i = 1;i <= 12; i++)
        {
            _score += PlayerPrefs.GetInt("Score" + i.ToString());
        }

        return _score;
    }
}
