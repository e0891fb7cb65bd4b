/*
 * Plays a flip-book animation on a flat mesh. Each Frame3D in an array holds a mesh built from a
 * sprite, and the component swaps the MeshFilter's mesh as a fractional frame counter advances.
 * Subclasses call Initialize, then GenerateSprite to build the meshes, then SetSprite to choose an
 * array, and then UpdateAnimation every frame. They also assign animationEndFunction, which
 * UpdateAnimation calls whenever the counter runs past either end. The counter subImage is shared
 * by SetFrame, SetSprite callers and UpdateAnimation.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedSprite : MonoBehaviour {

	protected MeshFilter meshFilter;
	protected MeshRenderer meshRenderer;
	protected Frame3D[] currentSprite;
	/// <summary>
	/// Fractional frame position whose integer part indexes currentSprite; for example 2.7 shows
	/// frame 2.
	/// </summary>
	protected float subImage;
	protected int frames;
	public float imageSpeed = 5;
	public bool rotateToCamera = false;
	protected delegate void CallbackAnimationEnd();
	protected CallbackAnimationEnd animationEndFunction;

	public void Initialize () {
		// Get compontens
		meshFilter = GetComponent<MeshFilter>();
		meshRenderer = GetComponent<MeshRenderer>();
		// Without a MeshFilter the object is converted from a SpriteRenderer: its material gets
		// the sprite's texture, the SpriteRenderer is removed, and a MeshFilter and MeshRenderer
		// are added that use that material.
		if (meshFilter == null)
		{
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
			Texture tex = spriteRenderer.sprite.texture;
			Material mat = spriteRenderer.material;
			mat.mainTexture = tex;
			DestroyImmediate(spriteRenderer);

			meshFilter = gameObject.AddComponent<MeshFilter>();
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
			meshRenderer.material = mat;
		}
	}

	public void GenerateSprite(Frame3D[] sprites, bool flip = false)
	{
		if (sprites.Length == 0)
		{
			Debug.LogError("Empty Frame3D. Add subimages");	
			return;
		}
		foreach (Frame3D sprite in sprites)
		{
			if (sprite.sprite != null)
			{
				sprite.Generate(flip); // Generate Meshes from sprites list
			}
			else
			{
				Debug.LogError("Missing Sprite. Impossible to generate this Frame3D");
			}
		}

	}

	public void SetSprite(Frame3D[] sprite, float subImage = 0)
	{
		// Switches only when the array is non-empty and differs from the current one, so calling
		// it every frame with the same array keeps the shown mesh. The argument picks the mesh to
		// show but does not change the subImage field.
		if (sprite.Length > 0 & currentSprite != sprite)
		{
			this.frames = sprite.Length;
			currentSprite = sprite;
			meshFilter.mesh = currentSprite[(int)subImage].mesh;
		}
	}

	public void SetFrame(int frame)
	{
		// For example, with 4 frames SetFrame(7) shows frame 3 and SetFrame(-1) shows frame 0.
		subImage = Mathf.Clamp(frame,0,frames - 1);
		meshFilter.mesh = currentSprite[(int)subImage].mesh;
	}

	public void UpdateAnimation()
	{
		// Always look at camera
		if (rotateToCamera)
		{
			transform.LookAt(Camera.main.transform.position);
		}

		// Animation
		int moveFrame = (int)subImage;
		// Advances by imageSpeed frames per second; a negative speed plays backward.
		subImage += imageSpeed * Time.deltaTime;

		// end of animation
		if (subImage >= frames || subImage < 0) // reaches the maximum OR is playing in reverse and reaches the first frame
		{	
			animationEndFunction();
		}

		// Clamp animation
		while (subImage < 0) subImage += frames;
		while (subImage >= frames) subImage -= currentSprite.Length;

		// update sprite
		int nextMoveFrame = (int)subImage;
		// The mesh is swapped only when the integer frame changes.
		if (nextMoveFrame != moveFrame)
		{
			meshFilter.mesh = currentSprite[nextMoveFrame].mesh;
		}
	}

	public void LookAtCamera()
	{
		float angle = PointAngle(transform.position,Camera.main.transform.position);
		transform.localRotation = Quaternion.Euler(new Vector3(0,180+angle,0));
	}

	public int GetQuadrant()
	{
		/* (cehcked)
		 * [0] = southeast
		 * [1] = northeast
		 * [2] = northwest
		 * [3] = southwest
		 */

		Vector3 p1 = this.transform.position;
		Vector3 p2 = Camera.main.transform.position;

		float twoPI = Mathf.PI * 2f;
		// Measures the camera's direction from this object in the XZ plane, with z reversed.
		// Adding and then subtracting a full turn keeps the angle in (0, 2π].
		float angle = Mathf.Atan2(p1.z - p2.z, p2.x - p1.x) + twoPI;
		while (angle > twoPI) angle -= twoPI;

		// Divides by a quarter turn and adds 0.5 to round to the nearest one. For example, 1.7 rad
		// gives 1.08 + 0.5, which is quadrant 1; an angle near 2π gives 4.5 % 4, which is quadrant
		// 0.
		return (int)((angle / (twoPI/4) + 0.5f) % 4);
	}


	/// <summary>
	/// Calculate the angle (in degrees) between the 2 points
	/// </summary>
	protected float PointAngle(Vector3 pos1, Vector3 pos2)
	{
		Vector3 relative = pos1 - pos2;
		// Returns the heading from pos2 to pos1, measured from +Z toward +X, in degrees from -180
		// to 180.
		return Mathf.Atan2(relative.x, relative.z) * Mathf.Rad2Deg;
	}
}
