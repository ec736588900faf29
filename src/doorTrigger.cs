/*
 * Single-use trigger: when the player enters, it closes the door, marks the door as a closed
 * MACHINE type, and then destroys itself so it cannot fire again.
 */
using UnityEngine;

public class doorTrigger : MonoBehaviour
{
    public GameObject door;
    public AudioClip openSound;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            // The sound is optional; with no clip assigned, the door closes silently.
            if (openSound)
            {
                door.GetComponent<AudioSource>().PlayOneShot(openSound);
            }

            door.GetComponent<Animation>().CrossFade("DoorClose");
            door.GetComponent<DoorObject>().doorType = DoorObject.DoorType.MACHINE;
            door.GetComponent<DoorObject>().isOpen = false;
            Destroy(this.gameObject);
        }
    }
}
