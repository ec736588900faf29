/*
 * Holds static references shared across scripts: scene objects, HUD text fields, the main game
 * state and game flags. Every field is empty or default until something assigns it. Flashlight
 * writes _batteryPower in LateUpdate, and Level uses sounds in Start and mainCameraTransform in
 * Update, so these must be set before those scripts run.
 */
using UnityEngine;
 using UnityEngine.UI;

public static class GameGlobals {
	
	public static GameObject mainCamera;
	/// <summary>
	/// Level measures its distance to the stair checkpoints from this transform every frame.
	/// </summary>
	public static Transform mainCameraTransform;
	
	public static MainGame mainGame;
	
	public static GameObject main;
	public static GameObject player;
	public static HUDDisplay hudDisplay;
	/// <summary>
	/// Level looks up a child named "shock" under this object and takes its AudioSource for the
	/// jump scare.
	/// </summary>
	public static GameObject sounds;
	
	public static CharacterController playerCharacterController;
	public static CharacterMotor playerCharacterMotor;
	public static MouseLook playerMouseLook;
	
	public static GameObject flashlight;
	
	public static GameObject hudS;
	public static GameObject pauseMenu;
	public static GameObject settingsMenu;
	public static GameObject quitScreen;
	
	public static GameObject levelCompleted;
	public static GameObject levelFailed;
	
	public static GameObject killed;
	public static GameObject keys;
	public static GameObject passwordScreen;
	public static GameObject info;
	
	public static GameObject touchpad;
	public static GameObject joystick;
	
	public static GameObject buttonAttack;
	public static GameObject buttonReload;
	public static GameObject buttonFlashlight;
	public static GameObject buttonSwitch;
	public static GameObject buttonAim;
	
	public static Text _keysContent;
	public static Text _healthContent;
	/// <summary>
	/// Flashlight rewrites this text every LateUpdate with the battery rounded to a whole
	/// percentage.
	/// </summary>
	public static Text _batteryPower;
	public static Text _lvkilledContentTxt;
	public static Text _lvtimeContentTxt;
	public static Text _lvmoneyContentTxt;
	public static Text _lvscoreContentTxt;
	public static Text _lckilledContentTxt;
	public static Text _lctimeContentTxt;
	public static Text _lcmoneyContentTxt;
	public static Text _lcscoreContentTxt;
	
	public static float gameTime;
	public static bool _levelObject;
	
	public enum MainGameState {   // this enum defines all possible main game states  
	  PAUSE,       // pause mode              
	  INIT,        // initialization     
	  FADE_IN,     // intro scene     
	  INFO,        // info mode           
	  MAIN,        // main mode for the core game           
	  GAME_OVER,   // gameover after which a reset follows 
	  END          // end scene          
    }; 
    /// <summary>
    /// Static initializers run once per app domain, so reloading a scene does not reset this state
    /// or the flags below.
    /// </summary>
    public static MainGameState mainGameState = MainGameState.INIT;   // the main game state
	
	
	public static bool flashlightActive;
	public static bool playerDisabled = false;
	public static bool gameOver = false;
	public static bool gameEnd = false;
}
