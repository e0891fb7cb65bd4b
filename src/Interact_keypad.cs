/*
 * Using the keypad frees the cursor, stops movement and moves the camera to camPoint. While
 * active, Escape re-enables the collider, returns the camera and resets the OK button's lights.
 */
using UnityEngine;

public class Interact_Keypad : Interactable {

	[SerializeField] Transform camPoint;

	Interact_Keypad_ok buttonOk;
	bool active = false;


	void Start()
	{
		InitInteractable();
		
		// The OK button is searched for under the same parent as this keypad.
		buttonOk = transform.parent.GetComponentInChildren<Interact_Keypad_ok>(); 

	}

	void Update()
	{
		if (active && Input.GetKeyDown(KeyCode.Escape))
		{
			active = false;
			if (GetComponent<Collider>() != null)
			{
				GetComponent<Collider>().enabled = true;
			}
			World.playerController.ViewTargetReturn(0.3f);
			buttonOk.ClearColors();
		}
	}

	public override void OnInteract()
	{
		GetComponent<Collider>().enabled = false;
		World.playerCanMove = false;
		Cursor.lockState = CursorLockMode.None;
		World.playerController.ViewTarget(camPoint,0.3f,true,true,true);
		active = true;
	}
}
