/*
 * Switches a list of lights together: isOn enables or disables all of them, and Intensity is
 * applied to each at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class LampeScript : MonoBehaviour, InteractInterface
{
    public bool isOn;
    public float Intensity;
    public List<Light> Lights;

    // Start is called before the first frame update
    public void Start()
    {
        RefreshState();
        SetIntensity(Intensity);
    }

    public void RefreshState()
    {
        if (isOn)
            Lights.ForEach((x) => { x.enabled = true; });
        else
            Lights.ForEach((x) => { x.enabled = false; });
    }

    public void SetIntensity(float intensity)
    {
        Lights.ForEach((x) =>
        {
            x.intensity = intensity;
        });
    }

    /// <summary>
    /// Interact toggles the current state while SetState forces a given one; both reapply it to
    /// every light.
    /// </summary>
    public void Interact()
    {
        isOn = !isOn;
        RefreshState();
    }

    internal void SetState(bool state)
    {
        isOn = state;
        RefreshState();
    }
}
