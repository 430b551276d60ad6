/*
 * When isOn, shows the OnState objects and hides the OffState objects, and does the reverse
 * otherwise. Interact toggles the state, reapplies it, then fires Target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class OnOffInteractable : MonoBehaviour, InteractInterface
{
    public List<GameObject> OnState;
    public List<GameObject> OffState;
    public UnityEvent Target;
    public bool isOn;
    public void Start()
    {
        RefreshState();
    }

    public void RefreshState()
    {
        if (isOn)
        {
            OnState.ForEach((x) => x.SetActive(true));
            OffState.ForEach((x) => x.SetActive(false));
        }
        else
        {
            OnState.ForEach((x) => x.SetActive(false));
            OffState.ForEach((x) => x.SetActive(true));
        }
    }

    [ContextMenu("start")]
    public void Interact()
    {
        isOn = !isOn;
        // Start only reapplies the state here. Target is invoked afterwards, so its listeners see
        // the new layout.
        Start();
        Target.Invoke();
    }
}
