/*
 * Toggles the box between its open and close animations on interaction, ignoring input while one
 * plays. Insert moves an object to the box's pivot.
 */
using UnityEngine;

public class BoxLaser : Interactable
{
	public bool open;
	Animation anim;

	public Transform pivot;

	void Start()
	{
		anim = GetComponent<Animation>();
		InitInteractable();
	}

	public override void OnInteract()
	{
		if (anim.isPlaying) return;
		open = !open;
		if (open)
		{
			anim.Play("box_open");
		}
		else
		{
			anim.Play("box_close");
		}
	}

	internal void Insert(GameObject obj)
	{
		obj.transform.position = pivot.position;
	}
}
