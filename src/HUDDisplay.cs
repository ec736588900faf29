using UnityEngine;

public class HUDDisplay : MonoBehaviour {
    
	private GameObject fadeScreen;
	private Renderer rendererFadeScreen;

	public bool showFadeScreen = true;
	public float fadeScreenValue = 1f;
	
	// Awake is called when the script instance is being loaded.
	void Awake () {
		// Needs a child named "fadeScreen" with a Renderer.
		fadeScreen = transform.Find("fadeScreen").gameObject;
		rendererFadeScreen = fadeScreen.GetComponent<Renderer>();
	}
	
	void drawFadeScreen() {
		if(!showFadeScreen) { 
			fadeScreen.SetActive(false);
			return; 
		}
		
		if(!fadeScreen.activeInHierarchy) { 
			fadeScreen.SetActive(true);
		}
		
		// Tints white with alpha fadeScreenValue, so 1 is fully opaque and 0 is clear. The
		// material must expose "_TintColor".
		rendererFadeScreen.materials[0].SetColor("_TintColor", new Color(1f,1f,1f,fadeScreenValue));
	}
  	
	// Update is called once per frame
	void Update () {
        drawFadeScreen();
	}
}
