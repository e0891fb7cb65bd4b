/*
 * Blocks player movement and plays a title sequence: for each Text in turn, it fades from black,
 * shows the text for its entry in times, fades back to black, and hides it. Each step starts the
 * next as a new coroutine; after the last, movement returns and the background and fader are
 * hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CanvasRoutineFinal : MonoBehaviour {
  public Image background;
  public Image fader;

  public Text[] text;
  public float[] times;

  void Start() {
    World.playerCanMove = false;
    StartCoroutine(RoutineFadeOut(text, 0));
  }

  IEnumerator RoutineFadeOut(Text[] t, int index) {
    float time = 0.5f;
    float i = 0;
    Color empty = new Color(0, 0, 0, 0);
    Color full = new Color(0, 0, 0, 1);
    fader.color = full;

    // Each step holds full black for one second before the 0.5-second fade in.
    yield return new WaitForSeconds(1);
    while(i < time) {
      fader.color = Color.Lerp(full, empty, i / time);
      i += Time.deltaTime;
      yield return null;
    }

    if (t != null && t.Length > index) {
      if (t[index] == null)
        Debug.LogError("Missing text");

      t[index].enabled = true;
      yield return new WaitForSeconds(times[index]);
      i = 0;
      while(i < time) {
        fader.color = Color.Lerp(empty, full, i / time);
        i += Time.deltaTime;
        yield return null;
      }

      t[index].enabled = false;
      i = 0;
      while(i < time) {
        fader.color = Color.Lerp(full, empty, i / time);
        i += Time.deltaTime;
        yield return null;
      }
      t[index].enabled = false;

    }
    // With an empty array the coroutine does one fade and then finishes at once; times must hold
    // an entry for each text.
    if (index < text.Length - 1) {
      StartCoroutine(RoutineFadeOut(text, index+1));
    } else {
      World.playerCanMove = true;

      if (background) {
        background.enabled = false;
      }
      fader.enabled = false;
    }

  }
}
