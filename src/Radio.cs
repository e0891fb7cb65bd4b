using UnityEngine;

/// <summary>
/// Each interaction plays the next tape.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Radio : Interactable
{
	public Tape[] tapes;
	public LevelController2 levelController;
	int current = -1;
	AudioSource source;

	void Start()
	{
		InitInteractable();
		source = GetComponent<AudioSource>();
	}

	public override void OnInteract()
	{
		current = (current + 1) % tapes.Length;
		source.clip = tapes[current].clip;
		source.Play();
	}

	/// <summary>
	/// The tape playing, or null.
	/// </summary>
	public Tape GetTape()
	{
		return source.isPlaying ? tapes[current] : null;
	}

	/// <summary>
	/// The letter of the tape playing: the tapes are the level's clocks.
	/// </summary>
	public int GetCurrentTape()
	{
		return levelController.GetLetter(current);
	}
}
