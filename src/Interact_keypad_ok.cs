/*
 * OK button of the keypad. A five-digit entry lights green, unlocks the door named "firstDoor" and
 * disables the whole pad. A shorter entry lights red and plays the wrong sound. Either way the
 * display is cleared.
 */
using UnityEngine;

public class Interact_Keypad_ok : Interactable {

	[SerializeField] GameObject redLight;
	[SerializeField] GameObject greenLight;
	Color redColorOff;
	Color greenColorOff;


	AudioSource sndSource;
	public AudioClip sndClick;
	public AudioClip sndWrong;

	TextMesh textMesh;

	// Use this for initialization
	void Start () {
		InitInteractable();
		textMesh = transform.parent.GetComponentInChildren<TextMesh>();
		// The starting colours are kept so ClearColors can restore both lights to off.
		redColorOff = redLight.GetComponent<Renderer>().material.color;
		greenColorOff = greenLight.GetComponent<Renderer>().material.color;

		sndSource = gameObject.AddComponent<AudioSource>();
	}
	
	public override void OnInteract()
	{
		sndSource.clip = sndClick;
		sndSource.Play();
		if (textMesh.text.Length == 5)
		{
			redLight.GetComponent<Renderer>().material.color = redColorOff;
			greenLight.GetComponent<Renderer>().material.color = Color.green;

			World.UnlockDoor("firstDoor");

			gameObject.layer = 0;
			// Every sibling moves to layer 0 and loses its collider, so the keypad can no longer
			// be used.
			foreach (Transform key in transform.parent)
			{
				key.gameObject.layer = 0;
				Destroy(key.gameObject.GetComponent<Collider>());			
			}
		}
		else
		{
			greenLight.GetComponent<Renderer>().material.color = greenColorOff;
			redLight.GetComponent<Renderer>().material.color = Color.red;
			// The wrong sound replaces the click started above.
			sndSource.clip = sndWrong;
			sndSource.Play();
		}
		textMesh.text = string.Empty;
	}

	public void ClearColors()
	{
		redLight.GetComponent<Renderer>().material.color = redColorOff;
		greenLight.GetComponent<Renderer>().material.color = greenColorOff;
	}
}
