/*
 * Runs the glitch-covered teleport between the normal house and its mirror copy. routineStarted
 * lets only one RoutineTp run at a time. The routine plays the effect sound and the matching
 * ambience and ramps the camera glitch for 2.5 seconds. It then moves the player, swaps which
 * house is active and clears the flag. StopRoutine cancels a teleport in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MirrorManager : MonoBehaviour
{
    bool routineStarted = false;
    GlitchEffect glitch;
    public AudioSource source, ambientSource;
    public AudioClip ambientNormal, ambientMirror;
    public GameObject house, houseMirror;
    Coroutine lastRoutine;
    public MirrorTP mirror,mirrorOtherWorld;

    void Start()
    {
        World.playerController.mirrorManage = this;
    }
    public void TeleportTo(Transform pivot, bool goToMirrorWorld,MirrorTP from)
    {
        if(!routineStarted)
        {
            // glitch and lastRoutine are assigned only here, so StopRoutine depends on an earlier
            // TeleportTo.
            glitch = World.playerController.cam.GetComponent<GlitchEffect>();
            glitch.enabled = true;
            lastRoutine = StartCoroutine(RoutineTp(pivot, goToMirrorWorld,from));
            routineStarted = true;
            World.playerController.mirrorManage = this;
        }
    }

    IEnumerator RoutineTp(Transform pivot, bool goToMirrorWorld,MirrorTP from)
    {
        source.Play();
        if (goToMirrorWorld)
            ambientSource.clip = ambientMirror;
        else
            ambientSource.clip = ambientNormal;
        ambientSource.Play();
        float count = 0;
        while (count < 2.5f)
        {
            count += Time.deltaTime;
            glitch.intensity = Mathf.Lerp(glitch.intensity, 2f, Time.deltaTime*2);
            yield return new WaitForEndOfFrame();
        }

        glitch.intensity = 0;
        glitch.enabled = false;

        World.playerController.transform.position = pivot.position;
        World.playerController.transform.rotation = pivot.rotation;
        World.playerController.inMirrorWorld = goToMirrorWorld;

        house.SetActive(!goToMirrorWorld);

        if(!goToMirrorWorld)
        {
            AIMonster.instance.SetDisabled();
            World.level.SpawnFileObjects();
        }

        houseMirror.SetActive(goToMirrorWorld);

        // Leaving through the mirror field starts the 15-second timer on mirrorOtherWorld, which
        // refuses interaction while that timer is positive.
        if (from == mirror)
        {
            mirrorOtherWorld.SetTimer();
        }
        else
        {
            Debug.Log("not set timer");
        }

        routineStarted = false;
    }

    public bool IsTeleporting()
    {
        return routineStarted;
    }


    public void StopRoutine()
    {
        StopCoroutine(lastRoutine);
        glitch.intensity = 0;
        glitch.enabled = false;
        routineStarted = false;
    }

    public void PlayGlitch()
    {
        source.Play();
    }
}
