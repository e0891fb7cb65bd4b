using UnityEngine;

/// <summary>
/// Base of every thing the player uses. The player's ray hits layer 8, where InitInteractable puts
/// it and where a released item returns.
/// </summary>
public abstract class Interactable : MonoBehaviour
{
    public Transform handPivot;
    public string interactId = string.Empty;

    protected Renderer rend;
    protected Color prevColor;
    protected Coroutine routine;

    protected void InitInteractable()
    {
        gameObject.layer = 8;
    }

    // RedStatue has none, so this is not abstract.
    public virtual void OnInteract()
    {
    }

    public virtual bool MainAction()
    {
        return false;
    }

    public virtual void SecondAction()
    {
    }

    public virtual void ReleaseItem()
    {
    }

    /// <summary>
    /// Parents obj to parent so that its pivot child lands on the parent's position and rotation;
    /// with no pivot, obj itself does.
    /// </summary>
    public static void SetParentFromPivot(Transform obj, Transform pivot, Transform parent)
    {
        if (pivot == null) pivot = obj;
        obj.rotation = parent.rotation * Quaternion.Inverse(pivot.rotation) * obj.rotation;
        obj.position += parent.position - pivot.position;
        obj.SetParent(parent, true);
    }
}
