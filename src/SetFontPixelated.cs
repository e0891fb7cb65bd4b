/*
 * Switches the atlas textures of the listed fonts to point filtering so glyphs render with hard
 * pixels; the change applies wherever those textures are used.
 */
using UnityEngine;

public class SetFontPixelated : MonoBehaviour {
  public Font[] fonts;

	void Start () {
    foreach (Font font in fonts) {
      Material mat = font.material;
      Texture texture = mat.mainTexture;
      texture.filterMode = FilterMode.Point;
    }
	}
}
