/*
 * Wraps the single audio clip that a Radio plays for one tape.
 */
using System;
using UnityEngine;

[Serializable]
public class Tape
{
	public AudioClip clip;
}
