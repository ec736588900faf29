/*
 * Holds the player's health: a positive amount written into the public damageControl field is
 * subtracted in the next Update, which refreshes the HUD health text and restarts a full-screen
 * damage overlay that OnGUI fades out. When health reaches zero, Die hides and disables the
 * player's child components except this one and PlayerRay. It also plays the death animation,
 * freezes every object tagged Zombie and sets the game-over globals.
 */
using UnityEngine;

public class PlayerDamage : MonoBehaviour {
	public float damageControl;
	public AudioClip dieSound;
	public AudioClip hitSound;
	public GUISkin mySkin;
	public Texture damageTexture;
	float hitPoints;
	float time;
	float alpha;
	bool callFunction;
	
	[HideInInspector]
	public bool isLive;
	
	void Awake() {
		// Starting health is the saved coefficient times 100, so a coefficient of 2 gives 200
		// points. The first run stores a coefficient of 1.
		hitPoints = PlayerPrefs.GetInt ("healthCoef") * 100f;
		GameGlobals._healthContent.text = Mathf.RoundToInt (hitPoints).ToString ();
	}
	
	void  Start (){
		isLive = true;
		damageControl = 0;
	    alpha = 0;
	}

	void  Update (){
		// Damage is taken off the hit points. It is applied once per frame and then cleared.
		if (damageControl > 0 && isLive) playerDamage(damageControl);
		if (time > 0) time -= Time.deltaTime;
		// A hit sets time to 2 and Update counts it down each frame, so the overlay's alpha falls
		// as the hit recedes.
		alpha = time;
	}

	void playerDamage(float damage){
		if (hitPoints < 0) return;

	    hitPoints -= damage;
		
		if (!GetComponent<AudioSource>().isPlaying)
			GetComponent<AudioSource>().PlayOneShot (hitSound, 0.5F / GetComponent<AudioSource>().volume);
		time = 2;
		
		if (hitPoints <= 0) {
			hitPoints = 0;
			Die ();
		}
		
		GameGlobals._healthContent.text = Mathf.RoundToInt (hitPoints).ToString ();
		damageControl = 0;
	}

	public void Die()
	{
		// The flag makes repeated calls, whether from here or from other scripts, do nothing after
		// the first.
		if (callFunction)return;
		callFunction = true;
		isLive = false;
		GetComponent<CharacterController>().enabled = false;
		AudioSource.PlayClipAtPoint(dieSound, transform.position);
		MonoBehaviour[] scripts = GetComponentsInChildren<MonoBehaviour>();
		foreach (MonoBehaviour script in scripts)
		{
			if (script)script.enabled = false;
		}
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)rend.enabled = false;
		
		// The loop above switched these off too; re-enabling them keeps the damage overlay drawing
		// after death.
		GetComponent<PlayerDamage>().enabled = true;
		GetComponent<PlayerRay>().enabled = true; 
		
		GetComponent<Animation>().Play("death");
		disableZombies ();
		GameGlobals.mainGameState = GameGlobals.MainGameState.MAIN;
		GameGlobals.gameOver = true;
	
	}

	void OnGUI() {
		GUI.skin = mySkin;
		GUI.color = new Color(1, 1, 1, alpha);
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), damageTexture);
	}
	
	void disableZombies ()
	{
		GameObject[] zombie = GameObject.FindGameObjectsWithTag ("Zombie");
		if(zombie.Length > 0)
		{
			for(int i=0; i<zombie.Length; i++)
			{
				MonoBehaviour[] scripts = zombie[i].GetComponentsInChildren<MonoBehaviour>();
				foreach (MonoBehaviour script in scripts) 
				{
					if (script) script.enabled = false;
				}
				zombie[i].GetComponent<Animator> ().SetBool ("idle", true); 
				zombie[i].GetComponent<Animator> ().SetInteger ("IdleTo", -1);
			}
		}
	}

}
