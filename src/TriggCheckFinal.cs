/*
 * Ends the final scene when an item-tagged collider enters while the radio is flagged as thrown.
 * It plays a sound, destroys the monster, swaps the mirror to the broken material, ramps the
 * camera's glitch effect for four seconds, then loads level 5.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class TriggCheckFinal : MonoBehaviour {
  public RadioFinal radio;
  public GameObject monster;
  public GameObject cam;
  public AudioSource source;
  public Renderer mirror;
  public Material matBroken;

  void Start() {
    source = GetComponent<AudioSource>();
  }

  void OnTriggerEnter(Collider coll) {
    // Only the tag and the radio's flag are checked, not which item entered.
    if(coll.transform.gameObject.tag == "item") {
      if(radio.throwed) {
        source.Play();
        Destroy(monster);
        StartCoroutine(RoutineEnd());
        mirror.material = matBroken;
      }
    }
  }

  IEnumerator RoutineEnd() {
    AudioSource camSource = cam.GetComponent<AudioSource>();
    camSource.Play();
    GlitchEffect glitch = cam.GetComponent<GlitchEffect>();
    glitch.enabled = true;
    for(float i = 0; i < 4; i += Time.deltaTime) {
      // Each frame moves intensity a delta-time fraction toward 1, so it approaches 1 without a
      // fixed end value.
      glitch.intensity = Mathf.Lerp(glitch.intensity, 1, Time.deltaTime);
      yield return new WaitForEndOfFrame();
    }

    World.ctrl.GotoLevel(Scenes.level5);
  }
}
