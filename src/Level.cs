/*
 * Builds a descending staircase of randomly chosen segment copies and records two checkpoint
 * positions for each one. It then follows the camera through the checkpoints and plays a shock
 * sound once at a randomly chosen stage.
 */
using UnityEngine;

public class Level : MonoBehaviour {
	
	public int mode;
	
	public int numStages = 10;
	public int currentStage;
	public int scareStage = -1;
	
	private GameObject stairway;
	private GameObject loopSegment_01;
	private GameObject loopSegment_02;
	
	public Vector3[] refPosMiddle;
	public Vector3[] refPosScare;
	private float ypos;
	
	private AudioSource jumpScare;
	
	// Awake is called when the script instance is being loaded.
	void Awake () {
		stairway = GameObject.Find("Stairway");
	    loopSegment_01 = stairway.transform.Find("loopSegment_01").gameObject;
		loopSegment_02 = stairway.transform.Find("loopSegment_02").gameObject;
		
        refPosMiddle = new Vector3[numStages];
		refPosScare = new Vector3[numStages];
		ypos = 0;
		mode = 0;
		currentStage = 0;
		// The integer Random.Range excludes its upper bound, so with 10 stages this picks 5 to 8.
		scareStage = Random.Range(numStages/2, numStages-1);
		
		for(var i =  0; i < numStages; i++) {
		   GameObject instance;

		   // A value of 0 out of 0, 1, 2 means segment 02 is chosen one time in three.
		   if(Random.Range(0,3) == 0) { 		   		
			   instance = Instantiate(loopSegment_02);		   
		   } else {
			   instance = Instantiate(loopSegment_01);
		   }
		   
		   
		   instance.transform.parent = stairway.transform; 
		   instance.transform.localScale = new Vector3(1f,1f,1f); 		   
		   instance.transform.localPosition = new Vector3(0f,ypos,0f);
		   instance.SetActive(true);
		   
		   GameObject refmiddle = instance.transform.Find("refPosMiddle").gameObject;
		   GameObject refscare = instance.transform.Find("refPosScare").gameObject;
		   // World positions are copied before the marker objects are destroyed.
		   refPosMiddle[i] = refmiddle.transform.position;
		   refPosScare[i] = refscare.transform.position;
		   
           Destroy(refmiddle);
		   Destroy(refscare);
		   
		   // Each segment sits 3.7 units below the previous one, so the tenth lands at -33.3.
		   ypos-=3.7f;
		}
	}
	
	void Start() {
		jumpScare = GameGlobals.sounds.transform.Find("shock").gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if(mode == 0) {
		   // A squared distance under 1.5 means the camera is within about 1.22 units.
		   if((GameGlobals.mainCameraTransform.position - refPosScare[currentStage]).sqrMagnitude < 1.5f) {
		      mode = 1;
		   }
		} else if(mode == 1) {
		   if((GameGlobals.mainCameraTransform.position-refPosMiddle[currentStage]).sqrMagnitude < 1.5f) {
		      currentStage++;
			  // Because scareStage is at most numStages-2, currentStage never passes it, so the
			  // array indexes stay in range.
			  if(currentStage >= scareStage) {
				  mode = 2;
			  } else {
			      mode = 0;
			  }
		   }
		} else if(mode == 2) {
			// Mode 3 does nothing, so the sound plays only once.
			jumpScare.Play();
		    mode = 3;
		} else if(mode == 3) {
		}
	}
}
