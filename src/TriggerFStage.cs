/*
 * When the collider tagged _hit enters this trigger, sets waitStuffs on every listed AIPath, then
 * destroys the trigger so it fires once.
 */
using UnityEngine;

public class TriggerFStage : MonoBehaviour {

    public AIPath[] apath;
    public string _hit = "Player";
   

    void OnTriggerEnter(Collider other)
    {


        if (other.tag.Equals(_hit) && !(apath == null))
        {

            for (int a = 0; a < apath.Length; a++)
            {
                apath[a].waitStuffs = true;
                
            }

            Destroy(this.gameObject);
        }

    }

}
