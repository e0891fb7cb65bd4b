/*
 * Picking up the bucket parents it to the player's hand and slides it over 0.2 s to the local
 * offset (0, -2.4, 0), then disables this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Interact_Bucket : Interactable
{
	AudioSource sndSource;
	public AudioClip sndClick;

	void Start()
	{
		InitInteractable();
		interactId = "Bucket";
	}

	public override void OnInteract()
	{
		transform.parent = World.playerController.hand;
		MoveTo(new Vector3(0, -2.4f, 0), 0.2f);
	}

	public virtual void MoveTo(Vector3 target, float time)
	{
		// A coroutine started by name takes one argument, so the target and time are packed in an
		// object array and cast back in MoveRoutine.
		routine = StartCoroutine("MoveRoutine", new object[]{target,time});
	}

	protected IEnumerator MoveRoutine(object[] args)
	{
		Vector3 targetPos = (Vector3)args[0];
		float time = (float)args[1];
		Vector3 startPos = transform.localPosition;
		float elapsedTime = 0;
		while (elapsedTime < time)
		{
			transform.localPosition = Vector3.Lerp(startPos, targetPos, (elapsedTime / time));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		// The last lerp step stops short of t = 1, so the position is snapped to the target.
		transform.localPosition = targetPos;
		enabled = false;
	}
}
