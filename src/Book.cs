/*
 * A book the player picks up and places into slots under the "book_holes" object. When every slot
 * holds a book whose bookOrder equals that slot's index, the level chest unlocks and its open
 * state is saved. MainAction tries to place the held book by sphere-casting for a slot.
 * SecondAction throws the book away when placement fails. SetCode writes a label and a number onto
 * the book's Text children.
 */
using UnityEngine;
using UnityEngine.UI;

public class Book : FileObject
{

	public int bookOrder;
	Text[] texts;

	void Awake()
	{
		InitInteractable();
		rb = GetComponent<Rigidbody>();
		// SetCode relies on at least two Text children, the first for the text and the second for
		// the number.
		texts = GetComponentsInChildren<Text>();
	}

	public override void OnInteract()
	{
		Interactable.SetParentFromPivot(transform, handPivot, World.playerController.hand);

		PlayerHand.instance.SetItemHand(transform);
		rb.isKinematic = true;
		
	}

	public void SetCode(string text, int number, int order)
	{
		Debug.Log("SetCode\ntext: " + text + "\nnumber:" + number + "\norder:" + order);
		texts[0].text = text;
		texts[1].text = number.ToString();
		bookOrder = order;
	}

	public override bool MainAction()
	{
		
		Transform currCam = World.playerController.cam;
		RaycastHit info;
		// Casts a sphere of radius 0.2 up to 2 units along the camera's forward direction, hitting
		// only layer 13.
		if (Physics.SphereCast(currCam.position, .2f, currCam.forward, out info, 2, 1 << 13))
		{
			// Only an empty slot accepts the book.
			if (info.transform.childCount == 0)
			{
				PlayerInteract playerInteract = World.player.GetComponent<PlayerInteract>();

				// The book returns to layer 8 and leaves the hand, then is parented to the slot,
				// keeping its world position and taking the slot's facing.
				playerInteract.inHand.gameObject.layer = 8;
				playerInteract.inHand = null;

				transform.position = info.transform.position;
				transform.SetParent(info.transform, true);
				transform.forward = info.transform.forward;


				if (CheckBooksOrder())
				{
					LevelController3.instance.chest.Unlock();
					World.ctrl.SaveLaserChestOpen();
				}
				else
				{
					Debug.Log("NOT oredered");
				}
				return true;
			}
		}
		else
		{

			return false;
		}

		return false;
	}

	/// <summary>
	/// Slot i must hold a book with bookOrder i. The first empty slot or wrong book returns false.
	/// </summary>
	bool CheckBooksOrder()
	{
		Transform parent = GameObject.Find("book_holes").transform;
		int count = parent.childCount;
		for (int i = 0; i < count; i++)
		{
			Transform hole = parent.GetChild(i);
			if (hole.childCount > 0)
			{
				Book book = hole.GetChild(0).GetComponent<Book>();
				if (book.bookOrder != i)
				{
					return false;
				}
			}
			else
			{
				return false;
			}

		}

		return true;
	}

	public override void SecondAction()
	{
		// Tries placing the book first and drops it only if that fails.
		if (!MainAction())
		{

			ReleaseItem();
		}
	}

	public override void ReleaseItem()
	{
		gameObject.layer = 8;
		World.playerController.playerInteract.inHand = null;
// The dropped book is parented to whichever house, mirror or normal, the player is in. It then
// falls under physics after an impulse of 5 along the camera's forward direction.
if (World.playerController.inMirrorWorld)
{
	transform.parent = World.playerController.mirrorManage.houseMirror.transform;
}
else{
	transform.parent = World.playerController.mirrorManage.house.transform;
}
		
		rb.isKinematic = false;
		rb.AddForce(World.playerController.cam.transform.forward * 5, ForceMode.Impulse);
	}
}
