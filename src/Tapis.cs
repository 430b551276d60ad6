/*
 * Pushes PlayerBody objects along the direction it faced at Start and scales both the push and the
 * belt animation by speed. ChangeState swaps speed with a stored value, which starts at 0, so the
 * first call stops the belt and the next call restarts it.
 */
using UnityEngine;

public class Tapis : MonoBehaviour
{
    private Vector3 _direction;
    private Animator _animator;
    private float _animationSpeed = 1;

    public float speed = 1;
    private float force = 5 * 5;
    private float oldSpeed;

    public void Start()
    {
        _direction = transform.up;
        _animator = GetComponentInChildren<Animator>();
        _animator.speed = _animationSpeed * speed;
    }

    public void ChangeSpeed(float speed)
    {
        this.speed = speed;
        _animator.speed = _animationSpeed * this.speed;
    }

    public void ChangeState()
    {
        var swap = speed;
        speed = oldSpeed;
        oldSpeed = swap;
        ChangeSpeed(speed);
    }

    public void OnTriggerStay(Collider other)
    {
        if (other.tag == "PlayerBody")
        {
            var rigid = other.GetComponentInParent<Rigidbody>();
            // Acceleration ignores mass: speed 1 times force 25 gives 25 units per second squared
            // while inside.
            rigid.AddForce(_direction * speed * force, ForceMode.Acceleration);
        }
    }
}
