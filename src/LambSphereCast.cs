/*
 * Each frame, switches the two child lights on while the object tagged Player is within
 * availableDistance of this object, and off when it is farther away.
 */
using UnityEngine;

public class LambSphereCast : MonoBehaviour {

	private GameObject lamb1;
	private GameObject lamb2;
	private GameObject Player;
	public float availableDistance;
	private float Distance; 
	// Use this for initialization
	void Start () {
		lamb1 = this.transform.Find ("light1").gameObject;
		lamb2 = this.transform.Find ("light2").gameObject; 
		Player = GameObject.FindGameObjectWithTag ("Player"); 
	}
	

	// Update is called once per frame
	void Update () {
		Distance = Vector3.Distance(Player.transform.position, this.transform.position); 
		if(Distance < availableDistance)
		{
			lamb1.SetActive(true); 
			lamb2.SetActive(true); 
		}
		// At exactly availableDistance neither branch runs, so the lights keep whatever state they
		// already had.
		if(Distance > availableDistance)
		{
			lamb1.SetActive(false); 
			lamb2.SetActive(false); 
		}
	}





}
