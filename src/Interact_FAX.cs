/*
 * Plays a click when the fax is used, stops player movement, locks the cursor and records "Fax" as
 * the global interaction id.
 */
using UnityEngine;

public class Interact_Fax : Interactable {

	AudioSource sndSource;
	public AudioClip sndClick;



	// Use this for initialization
	void Start () {
		InitInteractable();

		sndSource = gameObject.AddComponent<AudioSource>();
		sndSource.clip = sndClick;
		sndSource.volume = 0.5f;
		
		interactId = "Fax";
	}

	public override void OnInteract()
	{
		sndSource.Play();
		World.playerCanMove = false;
		Cursor.lockState = CursorLockMode.Locked;
		World.interactId = "Fax";
	}
}
