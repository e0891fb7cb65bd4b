// Stand-in for GlitchEffect, a third-party camera image effect (a renderer, not rebuilt): it keeps
// the members the game sets and draws nothing.
using UnityEngine;

public class GlitchEffect : MonoBehaviour
{
    public float intensity;
}
