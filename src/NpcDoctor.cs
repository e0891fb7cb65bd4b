/*
 * An NPC with four direction animations that picks one each frame from the camera's heading. Above
 * 135 degrees shows the back, below 30 the front, and otherwise right or left by the heading's
 * sign. Each animation stops on frame 0 when it ends.
 */
using UnityEngine;

public class NpcDoctor : AnimatedSprite {
	// Use this for initialization
	public Frame3D[] sprLeft;
	public Frame3D[] sprRight;
	public Frame3D[] sprFront;
	public Frame3D[] sprBack;
	

	void Awake () {
		Initialize();
		animationEndFunction = OnAnimationEnd;
		
		GenerateSprite(sprLeft);
		GenerateSprite(sprRight);
		GenerateSprite(sprFront);
		GenerateSprite(sprBack);
		SetSprite(sprFront);

	}

	void OnAnimationEnd()
	{
		imageSpeed = 0;
		SetFrame(0);
	}
	
	// Update is called once per frame
	void Update () {
		UpdateAnimation();
		float angle = PointAngle(transform.position,Camera.main.transform.position);
		float absAngle = Mathf.Abs(angle);
		if (absAngle > 135)
		{
			SetSprite(sprBack);
		}
		else if (absAngle < 30)
		{
			SetSprite(sprFront);
		}
		else if (angle > 0)
		{
			// Side views start on the current frame index; front and back start on frame 0.
			SetSprite(sprRight, subImage);
		}
		else
		{
			SetSprite(sprLeft, subImage);
		}

		if (rotateToCamera)
		{
			// Turns only about the Y axis to face the camera.
			LookAtCamera();
		}
	}
}
