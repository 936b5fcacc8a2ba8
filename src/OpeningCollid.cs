/*
 * Opens its doors when a collider enters whose grandparent carries a stuck, living Person.
 */
using UnityEngine;

public class OpeningCollid : MonoBehaviour {
	public Doors doors;

	void OnTriggerEnter(Collider collid){
		Debug.Log ("ENTERED: " + collid.gameObject.name);
		Person p = collid.transform.parent.parent.GetComponent<Person>();

		if (p.isSticked() && p.isAlive()){
			doors.handleOpen();
		}
	}
}
