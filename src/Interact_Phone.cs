/*
 * A phone that starts ringing when sent the Ring message by name and sets a global flag. Interact
 * then stops the ring on the existing AudioSource and plays a second clip on an added one, only
 * once per ring.
 */
using UnityEngine;

public class Interact_Phone : MonoBehaviour {

	bool ringing;
	AudioSource sndQuesto;
	public AudioClip clipQuesto;

	void Start()
	{
		sndQuesto = gameObject.AddComponent<AudioSource>();
		sndQuesto.clip = clipQuesto;
	}

	void Interact()
	{
		Debug.Log("interact");
		if (ringing)
		{
			GetComponent<AudioSource>().Stop();
			sndQuesto.Play();
			ringing = false;
		}
	}


	void Ring()
	{
		ringing = true; 
		GetComponent<AudioSource>().Play();
		World.phone_ring_0 = true;
	}
}
