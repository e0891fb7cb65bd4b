/*
 * A digit key that appends its number to the keypad display, up to five digits, and resets the
 * status lights. It clicks on every press, even when the display is full.
 */
using UnityEngine;

public class Interact_Keypad_key : Interactable {

	[SerializeField] int number = 0;

	TextMesh textMesh;
	Interact_Keypad_ok buttonOk;

	AudioSource sndSource;
	public AudioClip sndClick;

	// Use this for initialization
	void Start () {
		InitInteractable();

		// The display and OK button are searched for under the parent, so every key shares the
		// same ones.
		textMesh = transform.parent.GetComponentInChildren<TextMesh>();
		buttonOk = transform.parent.GetComponentInChildren<Interact_Keypad_ok>();
	
		sndSource = gameObject.AddComponent<AudioSource>();
		sndSource.clip = sndClick;
		sndSource.volume = 0.5f;
	}
	
	public override void OnInteract()
	{
		if (textMesh.text.Length < 5)
		{
			textMesh.text += number;
			buttonOk.ClearColors();
		}
		sndSource.Play();
	}
}
