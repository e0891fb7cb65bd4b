/*
 * An NPC with one side animation. After a random wait of 0–10 s it plays the animation from frame
 * 0 at speed 5 with a cough sound. When the end callback fires it stops on frame 0.
 */
using UnityEngine;

public class NpcCoughMan : AnimatedSprite {
	// Use this for initialization
	public Frame3D[] sprSide;
	AudioSource sound;


	public bool flip;
	float coughTime = 1;
	void Awake () {
		Initialize();
		animationEndFunction = OnAnimationEnd;
		
		GenerateSprite(sprSide, flip);
		SetSprite(sprSide);

		sound = GetComponent<AudioSource>();
	}

	void OnAnimationEnd()
	{
		imageSpeed = 0;
		SetFrame(0);
	}
	
	// Update is called once per frame
	void Update () {
		UpdateAnimation();
		// The first cough comes after 1 s.
		if((coughTime -= Time.deltaTime) <= 0)
		{
			coughTime = Random.value * 10;
			SetFrame(0);
			imageSpeed = 5;
			sound.Play();
		}

	}
}
