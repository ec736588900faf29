/*
 * Shows a loading panel with a progress bar while a scene loads in the background. Awake finds the
 * panel, its slider and label, and the menu manager, then resets the bar and hides the panel.
 * ClickAsync hides the menu, sets the label from the manager's reader, shows the panel and starts
 * the loading coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ClickToLoadAsync : MonoBehaviour {

    GameObject _loading;
    Slider _loadingBar;
    Text _loadingTxt;
    MainMenuManager _mmManager;
    AsyncOperation _async;

    void Awake()
    {
        _loading = GameObject.Find("MainCanvas/Loading");
        _loadingBar = _loading.transform.Find("Slider").GetComponent<Slider>();
        _loadingTxt = _loading.transform.Find("Loading").GetComponent<Text>();
        _mmManager = GameObject.Find("Main").GetComponent<MainMenuManager>();

        _loadingBar.value = 0;
        _loading.SetActive(false);
    }

    public void ClickAsync(int level)
    {
        _mmManager.offMenu();
        _loadingTxt.text = _mmManager._xmlReader._txtLoading;
        _loading.SetActive(true);
        StartCoroutine(LoadLevelWithBar(level));
    }

    IEnumerator LoadLevelWithBar(int level)
    {

        // The level is a build index, not a scene name.
        _async = SceneManager.LoadSceneAsync(level);
        // The slider is updated only while the load is unfinished, so its last value is the
        // progress from the frame before completion.
        while (!_async.isDone)
        {
            _loadingBar.value = _async.progress;
            yield return null;
        }
    }
}
