/*
 * Replays its single animation from frame 0 at speed 5 after a random wait of 0–10 s, the first
 * time after 1 s. It stops on frame 0 when it ends.
 */
using UnityEngine;

public class TimedAnimation : AnimatedSprite {
	// Use this for initialization
	public Frame3D[] sprite;
	public bool flip;
	float replayTime = 1;
	void Awake () {
		Initialize();
		animationEndFunction = OnAnimationEnd;
		
		GenerateSprite(sprite, flip);
		SetSprite(sprite);

	}

	void OnAnimationEnd()
	{
		imageSpeed = 0;
		SetFrame(0);
	}
	
	// Update is called once per frame
	void Update () {
		UpdateAnimation();
		if((replayTime -= Time.deltaTime) <= 0)
		{
			replayTime = Random.value * 10;
			SetFrame(0);
			imageSpeed = 5;
		}

	}
}
