/*
 * Drives a flashlight: each frame it flickers the light around its starting intensity, scaled by a
 * battery level, and sways the object's local position and tilt. LateUpdate shows the battery as a
 * percentage on a shared HUD text and drains it slowly.
 */
using UnityEngine;

public class Flashlight : MonoBehaviour {
	private Light _light;
	private float baseIntensity;
	
	private float index1;
	private float index2;
	private float index3;
	private float xindex1;
	private float xindex2;
	private float yindex1;
	private float yindex2;
	
	public float motionFactor;
	
	[HideInInspector]
	public float batteryPower;
	
	// Awake is called when the script instance is being loaded.
	void Awake () {
	    _light = gameObject.GetComponent<Light>();
		baseIntensity = _light.intensity;
		// The battery starts at 0.1 when the "Battery" pref is 0 or missing, otherwise 0.5. Since
		// the display multiplies by 200, that shows as 20 % or 100 %.
		batteryPower = (PlayerPrefs.GetInt("Battery") == 0) ? 0.1f:0.5f;
		motionFactor = 0.1f;	
	}
	
	// Update is called once per frame
	void Update () {
	    // light flickering 
		float f1 = Mathf.Sin(index1) * 0.4f;
		float f2 = Mathf.Sin(index2) * 0.4f;
		float f3 = Mathf.Sin(index3) * 0.4f;
		
		float f = (f1+f2+f3)/3;
		f += baseIntensity;
		
		// The dead zone grows with the battery. At 0.5 it is 0.225, so the flicker, whose average
		// never exceeds 0.4, shows only when the three waves line up.
		if(Mathf.Abs(f-baseIntensity) < batteryPower * 0.45f) {
			f = baseIntensity;
		}
		
		if (batteryPower > 1) {
			_light.intensity = baseIntensity;
		} else {
			// The clamp keeps a weak battery at 20% or more of the flickered intensity.
			_light.intensity = f * Mathf.Clamp(batteryPower, 0.2f, 1f);
		}
		
		index1 = (index1 + Time.deltaTime * 15) % 360;
		index2 = (index2 + Time.deltaTime * 27) % 360;
		index3 = (index3 - Time.deltaTime * 31.8f) % 360;
		
		// motion
		xindex1 = (xindex1 + Time.deltaTime * 9) % 360;
		xindex2 = (xindex2 + Time.deltaTime * 7) % 360;
		yindex1 = (yindex1 + Time.deltaTime * 8) % 360;
		yindex2 = (yindex2 + Time.deltaTime * 6) % 360;
		
		float xf1 = Mathf.Sin(xindex1) * 2.4f;
		float xf2 = Mathf.Sin(xindex2) * 2.4f;
		float yf1 = Mathf.Sin(yindex1) * 1.8f;
		float yf2 = Mathf.Sin(yindex2) * 1.8f;
		
		float xMotion = (xf1+xf2)/2;
		float yMotion = (yf1+yf2)/2;
		// At the settled motionFactor of 0.6, the sway peaks at 2.4 * 0.6 * 0.05 = 0.072 units.
		xMotion *= motionFactor * 0.05f;
		yMotion *= motionFactor * 0.05f;
		
		// Together these steps make motionFactor settle at 0.6. From above, it falls by 1.5 per
		// second. From 0.1, it rises by about 0.5 per second.
		motionFactor -= Time.deltaTime * 1.5f;
		if(motionFactor <= 0.1f) { motionFactor = 0.1f; }
		
		if(motionFactor < 0.6f) {
			motionFactor += Time.deltaTime * 2;
			if(motionFactor >= 0.6f) { motionFactor = 0.6f; }
		}
		
		gameObject.transform.localPosition = new Vector3(xMotion, yMotion, 0f);
		gameObject.transform.localEulerAngles = new Vector3(1f * motionFactor,0,0);	
	}
	
	void LateUpdate() {
		GameGlobals._batteryPower.text = Mathf.RoundToInt(batteryPower*200).ToString() + " %";
		// Draining stops at 0.05. With the pref at 1, going from 0.5 to 0.05 takes 0.45 * 1500 =
		// 675 seconds.
		batteryPower -= (batteryPower > 0.05) ? Time.deltaTime/(1500 * PlayerPrefs.GetFloat("batteryPower")) : 0;
	}
}
