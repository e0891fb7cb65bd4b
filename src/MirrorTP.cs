/*
 * A mirror that asks the parent MirrorManager for a teleport when used, and refuses while its
 * timer is positive, showing dirt meanwhile.
 */
using UnityEngine;

public class MirrorTP : Interactable
{
    public MirrorManager manager;

    float timer;
    public bool goToMirrorWorld;
    public Transform pivotTpTo;
    public Renderer mirrorPlane;

    void Update()
    {
        // Mirrors leading into the mirror world skip this, so their timer never counts down and
        // their dirt never changes.
        if(goToMirrorWorld)return;

        if(timer>0)
        {
            mirrorPlane.material.SetFloat("_DirtIntensity",Mathf.Lerp(mirrorPlane.material.GetFloat("_DirtIntensity"),1f,Time.deltaTime*0.5f));
            timer-=Time.deltaTime;
        }
        else
        {
            mirrorPlane.material.SetFloat("_DirtIntensity",Mathf.Lerp(mirrorPlane.material.GetFloat("_DirtIntensity"),0f,Time.deltaTime*2f));
        }
    }

    public override void OnInteract()
    {
        manager = GetComponentInParent<MirrorManager>();
        if(timer<=0)
        {
            manager.TeleportTo(pivotTpTo, goToMirrorWorld,this);
        }
    }

    internal void SetTimer()
    {
        timer=15;
    }
}
