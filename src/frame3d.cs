/*
 * Pairs a sprite with a mesh built from its first four vertices, its UVs and two triangles. On
 * later calls the same mesh is cleared and rebuilt.
 */
using System;
using UnityEngine;

[Serializable]
public class Frame3D
{
	public Sprite sprite;
	[HideInInspector]
	public Mesh mesh;

	public void Generate(bool flip)
	{
		if (mesh)
		{
			mesh.Clear();
		}
		else
		{
			mesh = new Mesh();
		}
		mesh.name = "sprite mesh";

		// Create sprite mesh
		Vector2[] vert = sprite.vertices;
		// Needs a sprite with at least four vertices and six triangle indices.
		mesh.vertices = new Vector3[]{
			new Vector3(vert[0].x,vert[0].y, 0),
			new Vector3(vert[1].x,vert[1].y, 0),
			new Vector3(vert[2].x,vert[2].y, 0),
			new Vector3(vert[3].x,vert[3].y, 0)
		};
		mesh.uv = sprite.uv;
		var tri = sprite.triangles;
		// Reversing all six indices flips the winding of both triangles, so the mesh faces the
		// opposite side to the one flip gives.
		if (flip)
		{
			mesh.triangles = new int[] { tri[0], tri[1], tri[2], tri[3], tri[4], tri[5] };
		}
		else 
		{
			mesh.triangles = new int[] { tri[5], tri[4], tri[3], tri[2], tri[1], tri[0] };
		}
		mesh.RecalculateNormals();
	}
}
