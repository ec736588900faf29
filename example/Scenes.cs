// The game's scenes, built by the host in place of Unity's scene files: scene 0 is the main menu,
// scenes 1-12 the levels. Each object path, component, inspector value and button wiring is one
// that the scripts look up or that a job needs.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Build is the delegate that Program gives to Engine.sceneBuilder, and LoadScene calls it with the
/// build index. Every helper goes through Obj, so two calls with the same path share one object.
/// </summary>
public static class Scenes
{
    // The code of the keypad levels (5 and 11).
    public const string KeypadCode = "2580";
    // The layer of what the player's ray can meet: items and doors.
    const int PropsLayer = 8;

    /// <summary>
    /// Indexed by (level - 1) % 6, so levels 7-12 repeat the types of 1-6. Level 5 gives index 4,
    /// HAS_PASS, and so does level 11 (10 % 6 = 4). Levels 6 and 12 give NONE.
    /// </summary>
    static readonly MainGame.LevelType[] LevelTypes = {
        MainGame.LevelType.HAS_FLASHLIGHT, MainGame.LevelType.HAS_BATTERY, MainGame.LevelType.HAS_KEY,
        MainGame.LevelType.HAS_MEDICINE, MainGame.LevelType.HAS_PASS, MainGame.LevelType.NONE
    };
    /// <summary>
    /// Indexed by the numeric value of the level type, so the entries follow the declaration order
    /// of MainGame.LevelType. A null entry means that level has no item prop.
    /// </summary>
    static readonly string[] ItemTags = { null, "Key", "Medicine", "Battery", "FlashLight", null };

    /// <summary>
    /// Space-separated paths under MainCanvas, each of which gets an empty Text. Because the string
    /// is split on ' ', no path here may contain a space.
    /// </summary>
    const string MenuTexts = "MainMenu/Play/Text MainMenu/Settings/Text MainMenu/Highscores/Text MainMenu/Exit/Text " +
        "Quit/Title Quit/Yes/Text Quit/No/Text Settings/Container/Title Settings/Container/AudioSettings/title " +
        "Settings/Container/AudioSettings/Button/Text Settings/Container/LangSettings/title Settings/Container/LangSettings/Button/Text " +
        "Settings/Container/GFXSettings/title Settings/Container/GFXSettings/Button/Text Settings/Container/Sensitivity/title " +
        "Settings/Save/Text Settings/Back/Text MeleeWeaponSelect/Damage GunWeaponSelect/Damage GunWeaponSelect/Ammo " +
        "Levels/Back/Text Cash/totalScore Cash/cashValue WarningNot/Content WarningNot/Back/Text WarningCont/Content " +
        "WarningCont/Yes/Text WarningCont/No/Text Loading/Loading";

    /// <summary>
    /// The level's Text paths, in the same space-separated form as MenuTexts.
    /// </summary>
    const string LevelTexts = "Info/info Info/hint Info/Ok/Text HUD/Health/title HUD/Health/content Killed/title Keys/title " +
        "Keys/content/contentTxt HUD/Time/timeTitle HUD/Time/timeTxt HUD/Battery/batteryTitle HUD/Battery/batteryTxt " +
        "HUD/Weapon/Ammos/title PauseMenu/Title PauseMenu/Panel/Continue/Text PauseMenu/Panel/Restart/Text " +
        "PauseMenu/Panel/Options/Text PauseMenu/Panel/Quit/Text Settings/Container/Title Settings/Container/AudioSettings/title " +
        "Settings/Container/AudioSettings/Button/Text Settings/Container/Sensitivity/title Settings/Save/Text Settings/Back/Text " +
        "Quit/Title Quit/Yes/Text Quit/No/Text LevelFailed/Title LevelCompleted/Title Password/Panel/pass Password/Ok/Text " +
        "Password/Cancel/Text Loading/Loading Interact/Text";

    /// <summary>
    /// Index 0 builds the menu; any other index builds a level.
    /// </summary>
    public static void Build(int index)
    {
        if (index == 0)
        {
            Menu();
        }
        else
        {
            Level(index);
        }
    }

    static void Menu()
    {
        // Main carries the string reader, the menu logic and the level loader that the level
        // buttons call.
        GameObject main = Obj("Main");
        main.AddComponent<xmlReader>();
        MainMenuManager menu = main.AddComponent<MainMenuManager>();
        ClickToLoadAsync loader = main.AddComponent<ClickToLoadAsync>();
        Obj("MainCamera").AddComponent<FXAA>();
        Obj("flashlight").AddComponent<Light>();
        // Set goes through reflection because these weapon lists are fields that the class may
        // keep non-public.
        Set(menu, "_meleeWeapons", Models("Knife", "Axe", "Machete"));
        Set(menu, "_gunWeapons", Models("Pistol", "Shotgun", "Rifle"));
        foreach (string path in MenuTexts.Split(' '))
        {
            Txt("MainCanvas/" + path, "");
        }
        Txt("MainCanvas/Languages/English/Text", "English");
        Txt("MainCanvas/Languages/Turkish/Text", "Türkçe");
        // The same slider that the host's set command can reach by its path.
        menu._slideSens = Obj("MainCanvas/Settings/Container/Sensitivity/Slider").AddComponent<Slider>();
        Obj("MainCanvas/Loading/Slider").AddComponent<Slider>();
        Obj("MainCanvas/Market");
        Obj("MainCanvas/Panel");
        Btn("MainCanvas/MainMenu/Play", menu.eventMainPlay);
        Btn("MainCanvas/MainMenu/Settings", menu.eventSettings);
        Btn("MainCanvas/MainMenu/Exit", menu.eventQuit);
        // Each language button passes its own index to eventSelectLang.
        Btn("MainCanvas/Languages/English", () => menu.eventSelectLang(0));
        Btn("MainCanvas/Languages/Turkish", () => menu.eventSelectLang(1));
        Btn("MainCanvas/Quit/Yes", menu.eventQuitApp);
        Btn("MainCanvas/Quit/No", menu.eventQuitBack);
        Btn("MainCanvas/SocialButtons/Facebook", () => menu.eventURL("https://www.facebook.com"));
        Btn("MainCanvas/SocialButtons/Twitter", () => menu.eventURL("https://twitter.com"));
        Btn("MainCanvas/Settings/Container/AudioSettings/Button", menu.eventAudio);
        Btn("MainCanvas/Settings/Container/LangSettings/Button", menu.eventLang);
        Btn("MainCanvas/Settings/Container/GFXSettings/Button", menu.eventGFX);
        Btn("MainCanvas/Settings/Save", menu.eventSaveSetting);
        Btn("MainCanvas/Settings/Back", menu.eventBackSettings);
        string[] pickers = { "MeleeWeaponSelect", "GunWeaponSelect" };
        // Type 0 is the melee picker and 1 the gun picker. t is copied inside the loop so each
        // lambda keeps its own value. In C#, the variable of a for loop is shared, so lambdas
        // capturing type directly would all see 2 once the loop ends.
        for (int type = 0; type < 2; type++)
        {
            int t = type;
            string picker = "MainCanvas/" + pickers[t] + "/";
            Btn(picker + "Next", () => menu.eventNext(t));
            Btn(picker + "Prev", () => menu.eventPrev(t));
            Btn(picker + "Unlock", () => menu.eventUnlock(t));
            Btn(picker + "Select", () => menu.eventSelect(t));
            Btn(picker + "Back", () => menu.eventBack(t));
            // Play is the only picker button whose handler depends on the type rather than taking
            // it as an argument.
            Btn(picker + "Play", t == 0 ? menu.eventMeleePlay : menu.eventGunPlay);
            Txt(picker + "Play/Text", "");
            Txt(picker + "Back/Text", "");
            Txt(picker + "Unlock/Text", "");
            Txt(picker + "Select/Text", "");
            Txt(picker + "Selected", "");
            Obj(picker + "Lock");
        }
        // The Levels panel's Back passes 2, continuing after the pickers' 0 and 1.
        Btn("MainCanvas/Levels/Back", () => menu.eventBack(2));
        Btn("MainCanvas/WarningNot/Back", menu.eventUnlockBack);
        Btn("MainCanvas/WarningCont/Yes", menu.eventUnlockYes);
        Btn("MainCanvas/WarningCont/No", menu.eventUnlockNo);
        // Twelve entries, one per level. The number is copied into level for the same capture
        // reason as t above. LevelButtonControl gets n directly, and the button asks the loader
        // for that build index.
        for (int n = 1; n <= 12; n++)
        {
            int level = n;
            string entry = "MainCanvas/Levels/Level" + n;
            Obj(entry).AddComponent<LevelButtonControl>()._level = n;
            Btn(entry + "/LevelButton", () => loader.ClickAsync(level));
            Txt(entry + "/LevelButton/Text", "");
            Txt(entry + "/Text", "");
        }
    }

    static void Level(int level)
    {
        // The level's type comes from the table above; for example, level 9 gives (9 - 1) % 6 = 2,
        // HAS_KEY.
        MainGame.LevelType type = LevelTypes[(level - 1) % 6];
        GameObject main = Obj("Main");
        main.AddComponent<xmlReaderGame>();
        MainGame game = main.AddComponent<MainGame>();
        game.levelType = type;
        // _level and _pass are set by reflection. KeypadCode is the value the Password screen's Ok
        // is checked against in MainGame.
        Set(game, "_level", level);
        Set(game, "_pass", KeypadCode);
        game.wrongSound = Clip("wrong", 0.5f);
        game.correctSound = Clip("right", 0.5f);
        Obj("GameManager").AddComponent<ScoreManagement>();

        GameObject player = Obj("Player");
        // The tag is set alongside the name, since Program finds the player by name.
        player.tag = "Player";
        player.AddComponent<CharacterController>();
        player.AddComponent<CharacterMotor>();
        player.AddComponent<MouseLook>();
        PlayerDamage damage = player.AddComponent<PlayerDamage>();
        damage.dieSound = Clip("die", 2f);
        damage.hitSound = Clip("hit", 0.5f);
        damage.mySkin = new GUISkin();
        damage.damageTexture = new Texture();
        // 1 << 8 gives a mask value of 256, so the ray meets only objects on PropsLayer, which is
        // what Prop gives the item and the doors.
        player.AddComponent<PlayerRay>().layerMaskObjects = new LayerMask { value = 1 << PropsLayer };
        player.AddComponent<AudioSource>();
        player.AddComponent<Animation>();
        player.AddComponent<PlayAudio>().pitch = 1f;
        // The second call reuses the same object, so AudioPlayer2 ends up with two AudioSources.
        Obj("Player/AudioPlayer2").AddComponent<AudioSource>();
        Obj("Player/AudioPlayer2").AddComponent<AudioSource>();
        Obj("Player/MainCamera").AddComponent<HUDDisplay>();
        Obj("Player/MainCamera").AddComponent<FXAA>();
        Obj("Player/MainCamera/fadeScreen").AddComponent<Renderer>();
        Obj("Player/MainCamera/playerAmbientLight").AddComponent<Light>().intensity = 0.6f;
        Obj("Player/MainCamera/null/flashlight").AddComponent<Light>();
        Obj("Player/MainCamera/null/flashlight").AddComponent<Flashlight>();
        Obj("Player/MainCamera/RootGO/WeaponsCam").AddComponent<FXAA>();

        Obj("Sounds").AddComponent<MusicController>();
        Sound("Sounds/shock", "shock", 3f);
        Sound("Sounds/music", "music", 120f);
        Sound("Sounds/pickup", "pickup", 1f);
        // Both calls reach the same Sounds/flashlight object, giving it two AudioSources: one with
        // the "on" clip and one with the "off" clip.
        Sound("Sounds/flashlight", "flashlightOn", 0.3f);
        Sound("Sounds/flashlight", "flashlightOff", 0.3f);

        foreach (string path in LevelTexts.Split(' '))
        {
            Txt("MainCanvas/" + path, "");
        }
        // Both end screens get the same five rows, each with an empty title Text and an empty
        // content Text.
        foreach (string screen in new[] { "LevelFailed", "LevelCompleted" })
        {
            foreach (string row in new[] { "firstRow", "secondRow", "thirdRow", "fourthRow", "lastRow" })
            {
                Txt("MainCanvas/" + screen + "/Container/" + row + "/title", "");
                Txt("MainCanvas/" + screen + "/Container/" + row + "/content", "");
            }
        }
        Obj("MainCanvas/Settings/Container/Sensitivity/Slider").AddComponent<Slider>();
        Obj("MainCanvas/Loading/Slider").AddComponent<Slider>();
        // Bare objects with no components. Their presence is what the host's press command checks
        // for under MainCanvas.
        foreach (string control in new[] { "touchpad", "MoveJoystick", "Attack", "Reload", "Flashlight", "Switch", "Aim", "Panel" })
        {
            Obj("MainCanvas/" + control);
        }
        Btn("MainCanvas/Info/Ok", game.eventOKInfo);
        Btn("MainCanvas/HUD/Pause", game.eventPause);
        Btn("MainCanvas/PauseMenu/Panel/Continue", game.eventContinue);
        // Restart reloads the same build index through MainGame's own loader.
        Btn("MainCanvas/PauseMenu/Panel/Restart", () => game.ClickAsync(level));
        Btn("MainCanvas/PauseMenu/Panel/Options", game.eventSettings);
        Btn("MainCanvas/PauseMenu/Panel/Quit", game.eventQuit);
        Btn("MainCanvas/Settings/Container/AudioSettings/Button", game.eventAudio);
        Btn("MainCanvas/Settings/Save", game.eventSaveSetting);
        Btn("MainCanvas/Settings/Back", game.eventBackSettings);
        Btn("MainCanvas/Quit/Yes", game.eventQuitYes);
        Btn("MainCanvas/Quit/No", game.eventQuitNo);
        // The keypad's AudioSource is handed to eventOkPassword when Ok is tapped.
        AudioSource keypad = Obj("MainCanvas/Password").AddComponent<AudioSource>();
        for (int d = 0; d <= 9; d++)
        {
            // Copied for each lambda, as with t in Menu.
            int digit = d;
            Btn("MainCanvas/Password/Panel/" + d, () => game.eventPasswordAdd(digit));
        }
        Btn("MainCanvas/Password/Clear", game.eventPasswordClean);
        Btn("MainCanvas/Password/Ok", () => game.eventOkPassword(keypad));
        Btn("MainCanvas/Password/Cancel", game.closePasswordScreen);
        Btn("MainCanvas/LevelFailed/Restart", () => game.ClickAsync(level));
        Btn("MainCanvas/LevelFailed/Menu", () => game.ClickAsync(0));
        // Next goes to the following level, and from level 12 back to the menu (index 0).
        Btn("MainCanvas/LevelCompleted/Next", () => game.ClickAsync(level < 12 ? level + 1 : 0));
        Btn("MainCanvas/LevelCompleted/Menu", () => game.ClickAsync(0));

        // The props, each in its own column of the floor, 6 ahead of the player's start.
        if (ItemTags[(int)type] != null)
        {
            // The item's x of 0 puts it at (0, 0, 6), and its tag names what the player picks up.
            Prop("Item", 0f).tag = ItemTags[(int)type];
        }
        // The exit door sits at (4, 0, 6). DoorObject opens it only once the level's item is
        // taken, except in NONE levels.
        Door("ExitDoor", 4f).doorType = DoorObject.DoorType.EXIT;
        Door("Door", 8f);
        // The DoorTrigger zone is at (8, 0, 8), two units past the inner door along z. The trigger
        // is linked to that door by the name "Door".
        doorTrigger shut = Zone("DoorTrigger", 8f, 8f).AddComponent<doorTrigger>();
        shut.door = GameObject.Find("Door");
        shut.openSound = Clip("doorSlam", 1f);
        // The zone at (12, 0, 6) is linked to the phone at (12, 0, 8). The Sound call right after
        // reaches the same Phone object and gives it the ring clip.
        Zone("PhoneZone", 12f, 6f).AddComponent<PhoneControl>()._phone = Place("Phone", 12f, 8f);
        Sound("Phone", "ring", 4f);
        SoundOnOff scare = Zone("ScareZone", 16f, 6f).AddComponent<SoundOnOff>();
        // _clip is set through Set because the field may not be public.
        Set(scare, "_clip", Clip("scream", 2f));
        scare._pos = Place("ScarePos", 16f, 9f).transform;
        // Both zombies stand at z 14. The zone at z 6 gets the objects, and the trigger at z 10
        // gets their AIPath components, so the two must be built from the same array.
        GameObject[] zombies = { Place("Zombie1", 20f, 14f), Place("Zombie2", 21f, 14f) };
        foreach (GameObject zombie in zombies)
        {
            zombie.tag = "Zombie";
            zombie.AddComponent<Animator>();
            zombie.AddComponent<AIPath>();
        }
        Zone("ZombieZone", 20f, 6f).AddComponent<ZOnOff>()._zombie = zombies;
        Zone("StageTrigger", 20f, 10f).AddComponent<TriggerFStage>().apath = Array.ConvertAll(zombies, z => z.GetComponent<AIPath>());
        // The lamp at (28, 0, 6) is given an availableDistance of 4.
        Place("Lamp", 28f, 6f).AddComponent<LambSphereCast>().availableDistance = 4f;
        Obj("Lamp/light1").AddComponent<Light>();
        Obj("Lamp/light2").AddComponent<Light>();
        if (type == MainGame.LevelType.NONE)
        {
            // Ten segments are stacked 3.7 apart below (40, 0, 0); in each, the scare marker lies
            // 2 before the middle one.
            Place("Stairway", 40f, 0f).AddComponent<Level>();
            foreach (string segment in new[] { "Stairway/loopSegment_01", "Stairway/loopSegment_02" })
            {
                Obj(segment + "/refPosMiddle");
                Obj(segment + "/refPosScare").transform.localPosition = new Vector3(0f, 0f, -2f);
                // The segments start inactive, so Engine.Wake skips them and the host's report
                // does not list them.
                Obj(segment).SetActive(false);
            }
        }
    }

    // Finds or makes the object at path, and every missing object on the way.
    static GameObject Obj(string path)
    {
        // Walks the path one name at a time. For the first name it searches the active scene's
        // root objects; for each later name it searches the children of the object found so far.
        Transform t = null;
        foreach (string part in path.Split('/'))
        {
            // Array.Find gives the first root with that name, so two roots with the same name
            // would make later paths use the first one.
            Transform next = t == null ? Array.Find(SceneManager.GetActiveScene().GetRootGameObjects(), g => g.name == part)?.transform : t.Find(part);
            if (next == null)
            {
                // A missing name is created and parented to the previous object. For the first
                // name t is null, so the new object becomes a root. "Player/MainCamera/fadeScreen"
                // creates up to three objects the first time and none after that.
                next = new GameObject(part).transform;
                next.parent = t;
            }
            t = next;
        }
        return t.gameObject;
    }

    // The weapon models, hidden until a picker shows one.
    static GameObject[] Models(params string[] names)
    {
        // Each model becomes a root object, created through Obj.
        GameObject[] models = Array.ConvertAll(names, Obj);
        Array.ForEach(models, m => m.SetActive(false));
        return models;
    }

    static GameObject Place(string name, float x, float z)
    {
        GameObject g = Obj(name);
        // y is always 0, and x and z are local coordinates. Every object placed here is a root, so
        // they are also world coordinates.
        g.transform.localPosition = new Vector3(x, 0f, z);
        return g;
    }

    static GameObject Zone(string name, float x, float z)
    {
        GameObject g = Place(name, x, z);
        // Engine's trigger check compares the distance between positions with the sum of both
        // radii. A zone therefore fires once another collider comes within 1 plus that collider's
        // radius.
        Collider c = g.AddComponent<Collider>();
        c.isTrigger = true;
        c.radius = 1f;
        return g;
    }

    static GameObject Prop(string name, float x)
    {
        // Every prop stands at z 6 on PropsLayer with a solid collider, which is what PlayerRay's
        // layer mask can hit.
        GameObject g = Place(name, x, 6f);
        g.layer = PropsLayer;
        g.AddComponent<Collider>();
        return g;
    }

    static DoorObject Door(string name, float x)
    {
        GameObject g = Prop(name, x);
        g.tag = "Door";
        // OpenDoor needs both the Animation and the door AudioSource on the same object as
        // DoorObject.
        g.AddComponent<Animation>();
        Sound(name, "door", 1.5f);
        return g.AddComponent<DoorObject>();
    }

    static void Txt(string path, string text)
    {
        Obj(path).AddComponent<Text>().text = text;
    }

    static void Btn(string path, Action onClick)
    {
        Obj(path).AddComponent<Button>().onClick.AddListener(onClick);
    }

    static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }

    static void Sound(string path, string clip, float length)
    {
        Obj(path).AddComponent<AudioSource>().clip = Clip(clip, length);
    }

    // Sets an inspector field, private serialized ones too.
    static void Set(object target, string field, object value)
    {
        // Type.GetField with these flags finds public or non-public instance fields of the
        // target's class, but not private fields declared on a base class. A name that is not
        // found gives null, and the SetValue call then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
