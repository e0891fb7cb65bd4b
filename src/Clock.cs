/*
 * Drives an analog clock each frame by swinging a pendulum and looping its audio while running,
 * optionally copying the system hour and minute, then rotating both hands from the stored time. A
 * time given to SetTime is overwritten on the next frame when realTime is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class Clock : MonoBehaviour
{

    public bool realTime;
    public bool running;
    public float hours;
    public float minutes;
    public Transform handHours;
    public Transform handMinutes;
    public Transform pendulum;
    AudioSource source;
    float angle;

    float hoursToDegrees = 360f / 12f;
    float minutesToDegrees = 360f / 60f;

    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (running)
        {
            angle += Time.deltaTime;
            // Swings ±15 degrees; sin(angle*5) gives a period of about 1.26 seconds.
            pendulum.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 15f * Mathf.Sin (angle*5f )));

            if (source != null && !source.isPlaying)
            {
                source.Play();
            }

        }

        if (realTime)
        {
            hours = DateTime.Now.TimeOfDay.Hours;
            minutes = DateTime.Now.TimeOfDay.Minutes;
        }


        SetHandles(hours, minutes);
        
    }

    public void SetTime(float newHours, float newMinutes)
    {
        hours = newHours;
        minutes = newMinutes;
        SetHandles(hours, minutes);
    }

    void SetHandles(float newHours, float newMinutes)
    {
        // Hour 3 gives 3*30-90 = 0 degrees. Whole system hours leave the hour hand between marks.
        handHours.localRotation = Quaternion.Euler(0f, 0f, newHours * hoursToDegrees - 90f);
        handMinutes.localRotation = Quaternion.Euler(0f, 0f, newMinutes * minutesToDegrees - 90f);
        hours = newHours;
        minutes = newMinutes;
    }

}
