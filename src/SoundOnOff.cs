/*
 * Plays a one-time sound at _pos when a collider tagged _hit enters this trigger. It uses the
 * shared "shock" source if that source is idle, and otherwise a temporary AudioSource object.
 * Afterwards both _pos's object and this object are destroyed, so the trigger fires at most once.
 */
using UnityEngine;

public class SoundOnOff : MonoBehaviour {

   [SerializeField]
   private AudioClip _clip;
   private AudioSource jumpScare;
   public Transform _pos;
   public float spatialBlend = 0.8f;
   public string _hit = "Player";
	
   void Start() {
   	jumpScare = GameGlobals.sounds.transform.Find("shock").gameObject.GetComponent<AudioSource>();
   }
	
   void OnTriggerEnter(Collider other) {
   	if (other.tag.Equals(_hit))	{
   		
   		if (!jumpScare.isPlaying) 
   		{
			jumpScare.transform.localPosition = _pos.localPosition;
			jumpScare.spatialBlend = spatialBlend;
			jumpScare.clip = _clip;
			jumpScare.Play ();
		}
		else
		{
			GameObject _jumpObj = new GameObject("Scream");
			_jumpObj.transform.localPosition = _pos.position;
			AudioSource _jumpSource = _jumpObj.AddComponent<AudioSource>();
					_jumpSource.spatialBlend = spatialBlend;
					_jumpSource.clip = _clip;
					_jumpSource.volume = 1f;
					_jumpSource.priority = 128;
					_jumpSource.Play();
					// The temporary source lives exactly as long as its clip.
					Destroy(_jumpObj, _clip.length);
			
		}
		Destroy (_pos.gameObject);
		Destroy(gameObject);
	}
}
}
