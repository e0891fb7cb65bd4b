/// <summary>
/// Opens the Chest whose id equals its own.
/// </summary>
public class Key : FileObject
{
}
