/*
 * Each frame casts a ray forward from this transform, up to rayDistance against layerMaskObjects,
 * and while the game state is MAIN it shows an interaction prompt whose text comes from
 * xmlReaderGame. Pressing Interact on a closed door sends OpenDoor or opens the password screen,
 * and on a key, medicine, flashlight or battery it collects the level's single object.
 * GameGlobals._levelObject links the two: setting it stops further pickups and turns locked-door
 * prompts into the open prompt. Anything else, or no hit, hides the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRay : MonoBehaviour {
	GameObject _interaction;
	Text _interactionText;
	xmlReaderGame _xmlReader;
	public float rayDistance = 20.0f;
	public LayerMask layerMaskObjects;
	AudioSource _pickupSource;
	
	void Awake()
	{
		// These lookups use fixed scene paths and names, and the prompt starts hidden until the
		// ray finds something.
		_interaction = GameObject.Find("MainCanvas/Interact");
		_interactionText = GameObject.Find("MainCanvas/Interact/Text").GetComponent<Text>();
		_xmlReader = GameObject.Find("Main").GetComponent<xmlReaderGame>();
		_pickupSource = GameGlobals.sounds.transform.Find ("pickup").gameObject.GetComponent<AudioSource> ();
		_interaction.SetActive (false);
	}
	
	void  Update (){
		Vector3 fwd = transform.TransformDirection(Vector3.forward);
		RaycastHit hit;
		if (Physics.Raycast (transform.position, fwd, out hit, rayDistance, layerMaskObjects.value) && GameGlobals.mainGameState == GameGlobals.MainGameState.MAIN) {
		
			if (hit.transform.gameObject.tag == "Door") {
				// Only a closed door with a DoorObject gets a prompt; an open door hides it.
				if (hit.transform.gameObject.GetComponent<DoorObject> () && !hit.transform.gameObject.GetComponent<DoorObject> ().isOpen) {
					MainGame mainGame = GameObject.Find("Main").GetComponent<MainGame>();
					if (hit.transform.gameObject.GetComponent<DoorObject> ().doorType == DoorObject.DoorType.NORMAL)
					{
						_interactionText.text = _xmlReader._txtOpen;
						_interaction.SetActive (true);
						if (ETCInput.GetButtonDown ("Interact")) {
							hit.transform.gameObject.SendMessage ("OpenDoor", SendMessageOptions.DontRequireReceiver);
						}
					}
					else if (hit.transform.gameObject.GetComponent<DoorObject> ().doorType == DoorObject.DoorType.MACHINE)
					{
						_interactionText.text = _xmlReader._txtLocked;
						_interaction.SetActive (true);
	
						if (ETCInput.GetButtonDown ("Interact")) {
							hit.transform.gameObject.SendMessage ("OpenDoor", SendMessageOptions.DontRequireReceiver);
						}
					}
					else if (mainGame.levelType != MainGame.LevelType.NONE && mainGame.levelType != MainGame.LevelType.HAS_PASS)
					{
						if (GameGlobals._levelObject)
						{
							_interactionText.text = _xmlReader._txtOpen;
						}
						else
						{
							// With no default case, a level type outside these four keeps the text
							// from the previous frame.
							switch (mainGame.levelType)
							{
							    case MainGame.LevelType.HAS_KEY:
								   _interactionText.text = _xmlReader._txtLockedFindKey;
								   break;
							    case MainGame.LevelType.HAS_BATTERY:
								   _interactionText.text = _xmlReader._txtFindBattery;
								   break;
							    case MainGame.LevelType.HAS_FLASHLIGHT:
								   _interactionText.text = _xmlReader._txtFindFlashLight;
								   break;
							    case MainGame.LevelType.HAS_MEDICINE:
								   _interactionText.text = _xmlReader._txtFindMedicine;
								   break;
								  
							}
						}
						
						_interaction.SetActive (true);
						
						if (ETCInput.GetButtonDown ("Interact")) {
							hit.transform.gameObject.SendMessage ("OpenDoor", SendMessageOptions.DontRequireReceiver);
						}
					}
					else if (mainGame.levelType == MainGame.LevelType.NONE)
					{
						_interactionText.text = _xmlReader._txtOpen;
						_interaction.SetActive (true);
						if (ETCInput.GetButtonDown ("Interact")) {
							hit.transform.gameObject.SendMessage ("OpenDoor", SendMessageOptions.DontRequireReceiver);
						}
					}
					else 
					{
						_interactionText.text = _xmlReader._txtPass;
						_interaction.SetActive (true);
						if (ETCInput.GetButtonDown ("Interact")) {
							mainGame.openPasswordScreen();	
						}
					}
				}
				else {
					_interaction.SetActive (false);
				}
			
			}
			else if (hit.transform.gameObject.tag == "Key" && !GameGlobals._levelObject) {
				_interactionText.text = _xmlReader._txtTake;
				_interaction.SetActive (true);
				if (ETCInput.GetButtonDown ("Interact")) {
					GameGlobals._keysContent.text = "1/1";
					GameGlobals._levelObject = true;
					_pickupSource.Play();
					Destroy (hit.transform.gameObject);
				}
			}
			else if (hit.transform.gameObject.tag == "Medicine" && !GameGlobals._levelObject) {
				_interactionText.text = _xmlReader._txtTake;
				_interaction.SetActive (true);
				if (ETCInput.GetButtonDown ("Interact")) {
					GameGlobals._keysContent.text = "1/1";
					GameGlobals._levelObject = true;
					_pickupSource.Play();
					Destroy (hit.transform.gameObject);
				}
			}
			else if (hit.transform.gameObject.tag == "FlashLight" && !GameGlobals._levelObject) {
				_interactionText.text = _xmlReader._txtTake;
				_interaction.SetActive (true);
				if (ETCInput.GetButtonDown ("Interact")) {
					GameGlobals._keysContent.text = "1/1";
					GameGlobals._levelObject = true;
					// Saving to PlayerPrefs right away keeps the flashlight owned across sessions.
					PlayerPrefs.SetInt("FlashLight", 1);
					PlayerPrefs.Save();
					_pickupSource.Play();
					GameGlobals.buttonFlashlight.SetActive(true);
					GameGlobals._batteryPower.text = "20 %";
					Destroy (hit.transform.gameObject);
				}
			}
			else if (hit.transform.gameObject.tag == "Battery" && !GameGlobals._levelObject) {
				_interactionText.text = _xmlReader._txtTake;
				_interaction.SetActive (true);
				if (ETCInput.GetButtonDown ("Interact")) {
					GameGlobals._keysContent.text = "1/1";
					GameGlobals._levelObject = true;
					PlayerPrefs.SetInt("Battery", 1);
					PlayerPrefs.Save();
					// The Flashlight component and the HUD text are set separately; the text is
					// not computed from batteryPower.
					GameGlobals.flashlight.GetComponent<Flashlight> ().batteryPower = 0.5f;
					GameGlobals._batteryPower.text = "100 %";
					_pickupSource.Play();
					Destroy (hit.transform.gameObject);
				}
			}
			else {
				_interaction.SetActive (false);
			}
			
		}
		else {
			_interaction.SetActive (false);
		}
	}
}
