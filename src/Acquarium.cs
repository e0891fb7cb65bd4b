/*
 * Spawns ten creatures that swim inside a shrunken copy of the parent renderer's bounds, and each
 * frame, while the radio holds a tape, sends creature i to point i of the letter matching the
 * current tape index. Every letter therefore needs at least ten points.
 */
using System;
using UnityEngine;

public class Acquarium : MonoBehaviour {

  public Letter[] letters;
  public bool spawn;
  public bool[] visible;

  private int count = 10;
  private Bounds region;

  private AcquariumCreature[] creatures;
  public GameObject creaturePrefab;

  public Radio radio;

  void Start() {
    if (!spawn) return;
    region = transform.parent.GetComponent<Renderer>().bounds;

    // Half-extents shrink to 90% horizontally and 70% vertically to keep creatures off the glass.
    region.extents = new Vector3(region.extents.x * 0.9f, region.extents.y * 0.7f, region.extents.z * 0.9f);

    creatures = new AcquariumCreature[count];
    for(int i = 0; i < count; i++) {
      creatures[i] = Instantiate(creaturePrefab).GetComponent<AcquariumCreature>();
      creatures[i].region = region;
      // Hue 0.8 at value 0.5 with saturation up to 0.5; the last creature is then made white.
      creatures[i].color = Color.HSVToRGB(0.8f, UnityEngine.Random.value * 0.5f, 0.5f);
    }

    creatures[creatures.Length - 1].color = Color.white;
  }

  void OnDrawGizmos() {
    Gizmos.DrawWireCube(region.center, region.size);

    if (letters != null && letters.Length > 0) {
      int inc = 0;
      foreach(Letter letter in letters) {
        // visible is read in step with letters, so it must be at least as long; points are drawn
        // relative to this object.
        if(visible[inc++]) {
          foreach(Vector3 point in letter.points) {
            Gizmos.DrawSphere(point + transform.position, 0.01f);
          }
        }
      }
    }

  }

  void Update() {
    if (!spawn) return;
    Tape tape = radio.GetTape();

    if (tape != null) {
      int currentTape = radio.GetCurrentTape();

      for(int i = 0; i < count; i++) {
        creatures[i].SetLetterTarget(letters[currentTape].points[i]);
      }
    }
  }
}
