/*
 * Runs a four-button code panel. Start gives each child button a number and letter; Click gathers
 * distinct buttons, and on the fourth checks each one against the level controller. A full match
 * slides the mirror; any miss plays the wrong sound and clears the entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class PanelManager : MonoBehaviour {

  public LevelController2 levelController;
  public Transform mirror;
  public AudioSource audioSourceMove;
  List<PanelButton> buttons;

  AudioSource source;
  public AudioClip sfxButton;
  public AudioClip sfxCorrect;
  public AudioClip sfxWrong;

  void Start() {
    buttons = new List<PanelButton>();
    source = GetComponent<AudioSource>();

    for(int i = 0; i < transform.childCount; i++) {
      Transform child = transform.GetChild(i);
      PanelButton pb = child.GetComponent<PanelButton>();

      // number counts forward and letter counts backward in groups of nine: with 27 children,
      // child 0 gets number 0 and letter 2, and child 26 gets number 8 and letter 0.
      int t = transform.childCount - i - 1;
      int n = i % 9;
      int l = t / 9;
      pb.number = n;
      pb.letter = l;
    }
  }

  public void Click(PanelButton button) {
    if (buttons.Contains(button)) return;

    button.SetClicked();
    buttons.Add(button);

    if(buttons.Count == 4) {
      bool correct = true;
      foreach(PanelButton t in buttons) {
        if(!levelController.CheckLetterNumber(t.letter, t.number)) {
          correct = false;
        }
        // Every button is reset, right or wrong, so none stays yellow after a check.
        t.Reset();
      }

      // After a correct code the list keeps its four entries, so later clicks grow it past four
      // and never check again.
      if (correct) {
        audioSourceMove.Play();
        StartCoroutine(RoutineMove());
      } else {
        source.clip = sfxWrong;
        source.Play();
        buttons.Clear();
      }

    }
  }

  IEnumerator RoutineMove() {
    float time = 0;
    // Moves the mirror one unit along -x. t grows 0.2 per second, about five seconds in all, and
    // lerping from the current position eases the motion out.
    float to = mirror.position.x - 1f;
    while(time < 1) {
      time += Time.deltaTime * 0.2f;
      mirror.position = new Vector3(Mathf.Lerp(mirror.position.x, to, time), mirror.position.y, mirror.position.z);
      yield return new WaitForEndOfFrame();
    }

  }

}
