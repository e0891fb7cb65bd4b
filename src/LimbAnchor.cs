/*
 * Reacts to limbs hitting the anchor. A limb whose id matches limbId snaps into the first child
 * and loses its rigidbody. The player is frozen while a three-second glitch plays, and then the
 * next level loads. Any other limb starts a one-second refusal that turns the player toward the
 * anchor, plays the required AudioSource and jolts the body's rigidbodies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(AudioSource))]

public class LimbAnchor : MonoBehaviour
{
    GlitchEffect glitch;
    public Transform body;
    bool changing = false;

    public string limbId = string.Empty;

    void Start()
    {
        glitch = World.playerController.cam.GetComponent<GlitchEffect>();            
    }

    void OnCollisionEnter(Collision collided)
    {
        // Once a matching limb has been taken, changing stays true, so later collisions are
        // ignored.
        if (changing)
            return;
        Limb l = collided.gameObject.GetComponent<Limb>();
        if(l)
        {
            if(l.id==limbId)
            {
                PlayerInteract pi = World.player.GetComponent<PlayerInteract>();
                pi.Reset();
                World.playerCanMove = false;
                l.transform.parent = transform.GetChild(0);
                l.transform.rotation = Quaternion.identity;
                l.transform.localPosition = Vector3.zero;
                changing = true;
                // Destroying the rigidbody stops physics from moving the limb away from the zeroed
                // local position set above.
                Destroy(l.rb);
                glitch.enabled = true;
                StartCoroutine(RoutineGlitch());
            }
            else
            {
                StartCoroutine(RoutineRefuse());
            }

        }

    }

    IEnumerator RoutineRefuse()
    {
        Rigidbody[] bodies = body.GetComponentsInChildren<Rigidbody>();

        Animation anim = World.playerController.cam.GetComponent<Animation>();
        anim.Play("being_hit");

        Vector3 dir = transform.position - World.player.transform.position;
        dir.y = 0;
        World.player.transform.forward = dir;
        GetComponent<AudioSource>().Play();
        glitch.enabled = true;

        float count = 0;
        while (count < 1f)
        {
            count += Time.deltaTime;
            bodies[Random.Range(0,bodies.Length)].AddTorque(new Vector3(Random.value,Random.value,Random.value).normalized*5,ForceMode.Impulse);
            // Lerp eases the intensity toward 2. At 60 fps the factor is about 0.033, so starting
            // from 0 the first frame gives about 0.067.
            glitch.intensity = Mathf.Lerp(glitch.intensity, 2f, Time.deltaTime*2);
            yield return new WaitForEndOfFrame();
        }
        glitch.intensity = 0;
        glitch.enabled = false;
    }

    IEnumerator RoutineGlitch()
    {
        World.playerController.mirrorManage.PlayGlitch();
        float count = 0;
        while (count < 3f)
        {
            count += Time.deltaTime;
            glitch.intensity = Mathf.Lerp(glitch.intensity, 2f, Time.deltaTime*2);
            yield return new WaitForEndOfFrame();
        }
        glitch.intensity = 0;
        glitch.enabled = false;
        World.ctrl.GotoNextLevel();
    }
}
