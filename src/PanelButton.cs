/*
 * A clickable panel key that reports itself to the PanelManager on its parent, which assigns its
 * letter and number. Reset and SetClicked stop any coroutine named FadeColor and set the colour
 * directly; the original colour comes from the shared material, so a tint on the instance does not
 * change it.
 */
using UnityEngine;

public class PanelButton : Interactable {

  public int letter;
  public int number;

  Color color;

  public bool clicked;

  void Start() {
    InitInteractable();
    rend = GetComponent<Renderer>();
    color = rend.sharedMaterial.color;
  }

  public override void OnInteract() {
    transform.parent.GetComponent<PanelManager>().Click(this);
  }

  internal void Reset() {
    StopCoroutine("FadeColor");
    rend.material.color = color;
    prevColor = color;
    clicked = false;
  }

  internal void SetClicked() {
    StopCoroutine("FadeColor");
    rend.material.color = Color.yellow;
    prevColor = Color.yellow;
    clicked = true;
  }
}
