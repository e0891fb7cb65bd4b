using UnityEngine;

/// <summary>
/// Draws its line from itself to the target.
/// </summary>
public class Laser : MonoBehaviour
{
    public Transform targetLaser;
    LineRenderer line;

    void Start()
    {
        line = GetComponent<LineRenderer>();
    }

    void Update()
    {
        line.SetPosition(0, transform.position);
        line.SetPosition(1, targetLaser.position);
    }
}
