using UnityEngine;

/// <summary>
/// A door tagged "door", found by its keyId.
/// </summary>
public class DoorScript : Interactable
{
    public string keyId;
    public bool open;
    public bool locked;

    void Start()
    {
        InitInteractable();
    }

    public void Unlock()
    {
        locked = false;
    }

    // Turns 90 degrees about y: one way to open, back to close.
    public void ToggleDoor()
    {
        transform.rotation = transform.rotation * Quaternion.Euler(0f, open ? -90f : 90f, 0f);
        open = !open;
    }

    public override void OnInteract()
    {
        if (!locked)
        {
            ToggleDoor();
        }
    }
}
