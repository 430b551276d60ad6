/*
 * Toggles an animated press and freezes it for Delay seconds when a PlayerBody collider enters its
 * trigger. Hit stops the animator and disables every listed collider, and Update counts the timer
 * down and then restores both. If the hit object has a KeyboardController in its parents it loses
 * a key; any other matching object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Compresseur : MonoBehaviour
{
    private Animator _animator;
    public bool isActive;

    public float Delay = 5f;
    private float _currentTimer;
    public float Speed = 1f;

    public List<Collider> Colliders;

    public void Start()
    {
        _animator = GetComponent<Animator>();
        _animator.speed = Speed;
        RefreshState();
    }

    public void Update()
    {
        // Example: with Delay 5, the animator stays stopped for about five seconds, until the
        // timer drops below zero.
        if (_currentTimer > 0)
        {
            _currentTimer -= Time.deltaTime;
            if (_currentTimer < 0)
            {
                _animator.speed = Speed;
                Colliders.ForEach((x) =>
                {
                    x.enabled = true;
                });
            }
        }
    }
    
    public void Interact()
    {
        isActive = !isActive;
        RefreshState();
    }
    
    public void RefreshState()
    {
        _animator.SetBool("Activated", isActive);
    }

    public void OnTriggerEnter(Collider other)
    {
        // While the press is frozen, further entries are ignored, so a freeze cannot be
        // retriggered.
        if (_currentTimer > 0)
            return;
        
        //si c'est un joueur ou un item
        if (other.tag == "PlayerBody")
        {
            Hit();
            var controller = other.GetComponentInParent<KeyboardController>();
            if (controller)
            {
                controller.LoseKey(KeyboardController.keyValue.any);
            }
            else 
                Destroy(other.gameObject);
        }
    }

    [ContextMenu("test")]
    public void Hit()
    {
        _animator.speed = 0;
        _currentTimer = Delay;
        Colliders.ForEach((x) =>
        {
            x.enabled = false;
        });
    }
}
