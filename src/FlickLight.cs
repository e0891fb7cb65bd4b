/*
 * Controls a Light's intensity. It is set to full when the component is enabled and to zero by
 * TurnOff. Flick, called every frame, makes the light dip to half at random intervals and ease
 * back. A linked reflection probe is rendered only from script, at start and when the light is
 * turned off.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Light))]
public class FlickLight : MonoBehaviour
{
    public Light myLight;
    public ReflectionProbe probe = null;
    public float lightIntensity = 1;
    public float lightIntensityTarget = 1;
    private float time = 0;
    public bool flickEnable;
    private float flickReg = 4;


    private void Awake()
    {
        myLight = GetComponent<Light>();
    }

    void Start()
    {
        if (probe != null)
        {
            probe.refreshMode = ReflectionProbeRefreshMode.ViaScripting;
            probe.RenderProbe();
        }
    }

    public void Flick()
    {
        flickEnable = true;

        // time starts at 0, so the first reset comes once a frame's deltaTime has taken it below
        // zero. Each reset dips the light and picks a new recovery rate.
        if (time < 0)
        {
            time = Random.Range(0.5f, 1);
            myLight.intensity = 0.5f;
            flickReg = Random.Range(1f, 6f);
        }

        time = time - Time.deltaTime;

        // Rates up to 2 snap straight back to full. Higher rates ease toward lightIntensity at
        // flickReg times deltaTime per frame.
        if (flickReg <= 2)
        {
            myLight.intensity = 1f;
        }
        else
        {
            myLight.intensity = Mathf.Lerp(myLight.intensity, lightIntensity, flickReg * Time.deltaTime);
        }
    }


    private void OnEnable()
    {
        TurnOn();
    }

    public void TurnOn()
    {
        // Fallback for when myLight has not been set yet.
        if (!myLight)
        {
            myLight = GetComponent<Light>();
            Debug.Log("Start is not executed in this light");
        }

        myLight.intensity = 1f;
    }

    public void TurnOff()
    {
        myLight.intensity = 0f;

            if (probe != null) {
                probe.RenderProbe();
            }
    }
}
