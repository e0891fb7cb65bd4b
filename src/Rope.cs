using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the rope follows its pivots in the editor.
/// </summary>
[ExecuteInEditMode]
public class Rope : MonoBehaviour
{
    public LineRenderer line;
    public Transform pivot1,pivot2;

    // Update is called once per frame
    void Update()
    {
        line.SetPosition(0,pivot1.position);
        line.SetPosition(1,pivot2.position-new Vector3(0,0,0.05f));
    }
}
