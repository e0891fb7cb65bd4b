/*
 * When something enters this trigger, sends Ring to the object named "telephone" and destroys the
 * trigger. If the phone is missing it only logs, and the trigger stays.
 */
using UnityEngine;

public class triggerPhone1 : MonoBehaviour {

    void OnTriggerEnter(Collider other)
	{

		GameObject phone = GameObject.Find("telephone");
		if (!phone) {
		Debug.Log("no telefono");
		return;
		}
		phone.SendMessage ("Ring");
		Destroy (gameObject);
	}
}
