/// <summary>
/// Opens the Chest whose id equals its own.
/// </summary>
public class Key : FileObject
{
    // The monster's first appearance waits until the player has a key.
    public override void OnInteract()
    {
        base.OnInteract();
        if (AIMonster.instance != null) AIMonster.instance.playerHasKey = true;
    }
}
