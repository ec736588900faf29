/*
 * Hides every listed zombie object at start and shows them all when the collider tagged _hit
 * enters this trigger, which then destroys itself so it fires only once.
 */
using UnityEngine;

public class ZOnOff : MonoBehaviour {

    public GameObject[] _zombie;
    public string _hit = "Player";
    // Use this for initialization
    void Start () {



        for (int a = 0; a < _zombie.Length; a++)
        {
            _zombie[a].SetActive(false);
        }
    }

    void OnTriggerEnter(Collider other)
    {


        if (other.tag.Equals(_hit))
        {

            for (int a = 0; a < _zombie.Length; a++)
            {
                _zombie[a].SetActive(true);
            }

            Destroy(this.gameObject);
        }

    }


}
