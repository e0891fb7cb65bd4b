/*
 * Exports file objects dropped into the statue. Every frame it tests a box fixed at Start from the
 * first child's collider bounds and exports the first exportable FileObject inside.
 */
using UnityEngine;

public class RedStatue : Interactable
{
    [SerializeField] public bool open = false;
    public Transform pivot;
    public Transform pivotEject;
    Bounds exportBox;

    private void Start()
    {
        InitInteractable();

        exportBox = transform.GetChild(0).GetComponent<BoxCollider>().bounds;
    }

    public void Insert(GameObject obj)
    {
        obj.transform.position = pivot.position;
    }

    public void Eject(GameObject go)
    {
        go.transform.position = pivotEject.position;
    }

    void Update()
    {
        // Bounds.extents is half the size, which is what OverlapBox expects; the break exports at
        // most one object per frame.
        Collider[] cols = Physics.OverlapBox(exportBox.center,exportBox.extents);
        foreach (var c in cols)
        {
            FileObject fo = c.GetComponent<FileObject>();
            if(fo != null && fo.exportable)
            {
                World.ctrl.ExportObject(fo);
                World.level.GetComponent<LevelController>().ShowExportText();
                break;
            }
        }
    }
}
