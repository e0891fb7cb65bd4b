/*
 * A chest that starts locked. Interacting while locked checks the held item for a Key with a
 * matching id, playing a stuck or locked sound on failure. Once unlocked, each interaction toggles
 * between the open and close animations. Unlock releases the lock without a key, for example when
 * a puzzle is solved elsewhere.
 */
using UnityEngine;

public class Chest : Interactable
{

	public Transform number;
	public Material[] matNumbers;
	AudioSource source;
	BoxCollider bc;
	bool open = false;
	public string id;
	Animation anim;

	public AudioClip clipUnlock;
	public AudioClip clipStuck;
	public AudioClip clipLocked;

	bool locked = true;

	public void SetKey(int i)
	{
		number.GetComponent<Renderer>().sharedMaterial = matNumbers[i];
		id = World.ctrl.EnigmaGetMyId();
	}

	public override void OnInteract()
	{
		if (locked)
		{
			if (CheckKey())
			{
				locked = false;
				source.clip = clipUnlock;
				source.Play();
				Open();
			}
		}
		else if (open)
		{
			Close();
		}
		else
		{
			Open();
		}
	}

	bool CheckKey()
	{
		// An empty id means any interaction unlocks the chest.
		if (id == string.Empty)
		{
			return true;
		}
		Interactable inHand = World.player.GetComponent<PlayerInteract>().inHand;
		if (inHand != null)
		{
			Key key = inHand.GetComponent<Key>();
			if (key != null)
			{
				if (key.id == id)
				{
					return true;
				}
				else
				{
					// A held key with the wrong id plays the stuck clip; holding nothing or a
					// non-key plays the locked clip.
					source.clip = clipStuck;
					source.Play();
					return false;
				}
			}
		}
			
		source.clip = clipLocked;
		source.Play();
		return false;
	}

	public void Open()
	{
		// Ignored while an animation plays. The box collider is turned off while the chest is open
		// and on again on close.
		if (anim.isPlaying) return;
		anim.Play("chest_open");
		open = true;
		bc.enabled = false;
	}

	void Close()
	{
		if (anim.isPlaying) return;
		open = false;
		anim.Play("chest_close");
		bc.enabled = true;
	}



	void Awake()
	{
		InitInteractable();
		bc = GetComponent<BoxCollider>();
		anim = GetComponent<Animation>();
		source = GetComponent<AudioSource>();
	}

	public void Unlock(bool playSound = true)
	{
		locked = false;
		if(playSound)
		{
			source.clip = clipUnlock;
			source.Play();
		}
	}
}
