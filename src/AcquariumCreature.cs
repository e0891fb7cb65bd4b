/*
 * Moves an object through a box-shaped region in bursts. Each burst sets speed to the maximum,
 * picks a nearby heading and plays the attached audio at a random pitch, then friction slows it
 * until the next burst. Start randomizes size, start position and tuning. Update turns the object
 * smoothly toward its target rotation and clamps it inside the region. SetLetterTarget makes the
 * next Update aim at an offset from the region center.
 */
using UnityEngine;

public class AcquariumCreature : MonoBehaviour {

	float speed;
	/// <summary>
	/// Subtracted from speed once per frame, not scaled by frame time; when speed drops to minSpeed
	/// a new burst starts.
	/// </summary>
	float friction = 0.00009f;
	float minSpeed = 0.0005f;
	float maxSpeed = 0.008f;
	public Bounds region;
	AudioSource source;
	Quaternion targetRot;
	Vector3 letterTarget;
	public Color color;
	bool followLetter;
	
	void Start () {
		source = GetComponent<AudioSource>();
		speed = Random.value * maxSpeed;
		GetComponent<Renderer>().material.color = color;
		float scaleFactor = Random.Range(0.8f, 1.5f);
		transform.localScale = transform.localScale * scaleFactor;
		
		transform.position = RandomPosition();
		
		// Larger objects burst faster: with scale 1.5, maxSpeed goes from 0.008 to 0.012.
		maxSpeed *= scaleFactor;
		
		minSpeed *= Random.Range(0.5f, 1.5f);
		friction *= Random.Range(0.5f, 1.5f);
	}
	
	void Update() {
		if (followLetter) {
			
			// letterTarget is an offset from region.center, not a world position.
			targetRot = Quaternion.LookRotation(region.center+letterTarget-transform.position, transform.up);
			// Kept just above minSpeed so this frame does not start a burst that would replace the
			// letter heading.
			speed = minSpeed + 0.001f;
			followLetter = false;
		} else {
			speed = Mathf.Max(0, speed - friction);
		}
		if (speed <= minSpeed) {
			speed = maxSpeed;
			Vector3 newTarget = transform.position + transform.forward * Random.value * maxSpeed + transform.right * Random.Range(-1f, 1f) * maxSpeed ;
			// Guards LookRotation against a zero direction.
			if (newTarget != transform.position) {
				targetRot = Quaternion.LookRotation(newTarget - transform.position, transform.up);
			}
			source.Play();
			source.pitch = Random.Range(0.8f, 1.0f);
		}
		// The region check runs only once the object is within 10 degrees of its target; while
		// turning it keeps moving, and ClampPosition catches any overshoot.
		if (Quaternion.Angle(transform.rotation, targetRot) < 10f) {
			if (region.Contains(transform.position + transform.forward*speed)) {
				transform.position += transform.forward * speed;
			} else {
				var newTarget = RandomPosition();
				targetRot = Quaternion.LookRotation(newTarget - transform.position, transform.up);
			}
		} else {
			transform.position += transform.forward * speed;
		}
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, 0.1f);
		ClampPosition();
	}
	
	internal void SetLetterTarget(Vector3 position) {
		
		followLetter = true;
		letterTarget = position;
	}
	
	Vector3 RandomPosition() {
		// Scaling by 0.9 keeps the point inside 90% of each extent.
		return region.center + new Vector3(region.extents.x * Random.Range(-1f, 1f), region.extents.y * Random.Range(-1f, 1f), region.extents.z * Random.Range(-1f, 1f))*0.9f;
	}
	
	void ClampPosition() {
		Vector3 position = transform.position;
		float x = Mathf.Clamp(position.x, region.center.x - region.extents.x, region.center.x + region.extents.x);
		float y = Mathf.Clamp(position.y, region.center.y - region.extents.y, region.center.y + region.extents.y);
		float z = Mathf.Clamp(position.z, region.center.z - region.extents.z, region.center.z + region.extents.z);
		transform.position = new Vector3(x, y, z);
	}
	
}
