using UnityEngine;

/// <summary>
/// An item with an id, which can travel to the other computer as a .mirror file.
/// </summary>
public class FileObject : Interactable
{
    public string id;
    public bool exportable = true;
    public Rigidbody rb;

    void Awake()
    {
        InitInteractable();
        rb = GetComponent<Rigidbody>();
    }

    public override void OnInteract()
    {
        SetParentFromPivot(transform, handPivot, World.playerController.hand);
        PlayerHand.instance.SetItemHand(transform);
        rb.isKinematic = true;
    }

    public override void ReleaseItem()
    {
        gameObject.layer = 8;
        World.playerController.playerInteract.inHand = null;
        transform.parent = null;
        rb.isKinematic = false;
    }
}
