/*
 * Toggles State on each Interact and mirrors it into the Animator's isActivated parameter, and
 * also does this once at Start.
 */
using UnityEngine;

public class ActivatedInteractable : MonoBehaviour, InteractInterface
{
    private Animator _animator;

    public bool State;

    public void Start()
    {
        _animator = GetComponent<Animator>();
        RefreshState();
    }

    public void RefreshState()
    {
        _animator.SetBool("isActivated", State);
    }
    
    public void Interact()
    {
        State = !State;
        RefreshState();
    }
}
