/*
 * Plays the animator's stay state when the object starts.
 */
using UnityEngine;

public class MonsterFinalCtrl : MonoBehaviour {
  private Animator anim;

  void Start() {
    anim = GetComponent<Animator>();
    anim.Play("stay");
  }
}
