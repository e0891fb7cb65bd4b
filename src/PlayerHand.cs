using UnityEngine;

/// <summary>
/// The hand that holds the player's item.
/// </summary>
public class PlayerHand : MonoBehaviour
{
    public static PlayerHand instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The item held goes to layer 2 (Ignore Raycast), so the player's ray passes it.
    /// </summary>
    public void SetItemHand(Transform item)
    {
        World.playerController.playerInteract.inHand = item.GetComponent<Interactable>();
        item.gameObject.layer = 2;
    }
}
