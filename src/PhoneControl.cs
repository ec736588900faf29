/*
 * Keeps the phone object hidden until the player enters this trigger, then shows it, plays its
 * audio and destroys the trigger.
 */
using UnityEngine;

public class PhoneControl : MonoBehaviour {

    public GameObject _phone;

    // Use this for initialization
    void Awake () {

        _phone.SetActive(false);
	
	}

    void OnTriggerEnter(Collider other)
    {

        if (other.tag.Equals("Player")) 
        {
            _phone.SetActive(true);
            _phone.GetComponent<AudioSource>().Play();
            Destroy(this.gameObject);
        }
    
    }


}
