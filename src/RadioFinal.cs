/*
 * A pickup radio that attaches to the player's hand and is thrown with either action. Releasing
 * clears the hand, restores physics, moves it to layer 8 and pushes it along the camera's view.
 * throwed stays set until the body turns kinematic again.
 */
using UnityEngine;

public class RadioFinal : Interactable {
  public Rigidbody rb;
  public bool throwed;

  void Start() {
    InitInteractable();
    rb = GetComponent<Rigidbody>();
  }

  public override void OnInteract() {

    SetParentFromPivot(transform, handPivot, World.playerController.hand);
    PlayerHand.instance.SetItemHand(transform);

    rb.isKinematic = true;
  }
  public override bool MainAction() {
    ReleaseItem();
    return true;
  }

  public override void SecondAction() {
    ReleaseItem();
  }

  public override void ReleaseItem() {
    throwed = true;
    gameObject.layer = 8;
    World.playerController.playerInteract.inHand = null;
    rb.isKinematic = false;

    transform.parent = null;
    // A 10-unit impulse along the camera's forward direction.
    rb.AddForce(World.playerController.cam.transform.forward * 10, ForceMode.Impulse);
  }

  void Update() {
    if (throwed) {
      if (rb.isKinematic) {
        throwed = false;
      }
    }
  }
}
