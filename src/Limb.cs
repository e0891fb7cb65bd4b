/*
 * A carried file object whose main action sphere-casts from the camera against layer 14 only; on
 * an empty target within 1 unit, it leaves the hand and attaches there, facing the player's
 * forward.
 */
using UnityEngine;

public class Limb : FileObject
{
    void Start()
    {
        InitInteractable();

        // rb is cached so an anchor can destroy it on attachment.
        rb = GetComponent<Rigidbody>();
    }

   public override bool MainAction()
    {
        Transform cam = World.playerController.cam;
        RaycastHit hit;
        if(Physics.SphereCast( new Ray(cam.position, cam.forward), 0.2f, out hit, 1f,1<<14 ))
        {
            if (hit.transform.childCount == 0)
            {
                PlayerInteract pi = World.player.GetComponent<PlayerInteract>();
                pi.inHand = null;
                transform.position = hit.transform.position;
                transform.SetParent(hit.transform, true);
                transform.forward = pi.transform.forward;
            }
        }
        return true;
    }



    public override void SecondAction()
    {
        ReleaseItem();
    }
}
