using System;
using UnityEngine;

/// <summary>
/// The points the aquarium's creatures swim to, one per creature.
/// </summary>
[Serializable]
public class Letter
{
	public Vector3[] points;
}
