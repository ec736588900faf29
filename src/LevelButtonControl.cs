/*
 * Drives one level entry in the menu. Awake disables its button unless that level is unlocked.
 * Update rewrites the level and best-score labels each frame while the level menu is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonControl : MonoBehaviour {

    [HideInInspector]
    public xmlReader _xmlReader;
    public int _level;

    Text _levelTxt, _scoreTxt;
    Button _button;

    void Awake()
    {
        _xmlReader = GameObject.Find("Main").GetComponent<xmlReader>();
        _button = transform.Find("LevelButton").GetComponent<Button>();
        _levelTxt = transform.Find("LevelButton/Text").GetComponent<Text>();
        _scoreTxt = transform.Find("Text").GetComponent<Text>();
        // PlayerPrefs.GetInt returns 0 for a missing key, so a level never saved as unlocked stays
        // disabled. For example, _level 3 reads the key "Level3".
        if (PlayerPrefs.GetInt("Level" + _level.ToString()) == 0)
        {
            _button.interactable = false;
        }

    }
	
	void Update () {
        if (MainMenuManager._levelOnOff) {
            _levelTxt.text = _xmlReader._txtLevel + " " + _level.ToString();
            // The best score comes from the matching "Score" key, and shows 0 if none was saved.
            _scoreTxt.text = _xmlReader._txtBestScore + " " + PlayerPrefs.GetInt("Score" + _level.ToString()).ToString();
        }
    }
}
