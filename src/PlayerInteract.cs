using UnityEngine;

/// <summary>
/// The player's clicks: left uses what the ray hits, or the item in hand when it hits nothing;
/// right is the item's second action.
/// </summary>
public class PlayerInteract : MonoBehaviour
{
    public Interactable inHand;

    public void Reset()
    {
        inHand = null;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Along the view while the cursor is locked, else through the mouse.
            Transform cam = World.playerController.cam;
            Ray ray = Cursor.lockState == CursorLockMode.Locked
                ? new Ray(cam.position, cam.forward)
                : cam.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 2f, 1 << 8))
            {
                Interactable i = hit.collider.GetComponentInParent<Interactable>();
                if (i != null)
                {
                    i.OnInteract();
                }
                else
                {
                    // Things that are no Interactable, such as the phone.
                    hit.collider.gameObject.SendMessage("Interact");
                }
            }
            else if (inHand != null)
            {
                inHand.MainAction();
            }
        }

        if (Input.GetMouseButtonDown(1) && inHand != null)
        {
            inHand.SecondAction();
        }
    }
}
