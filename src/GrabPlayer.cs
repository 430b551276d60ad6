/*
 * Grabs a PlayerBody object that enters its trigger. It makes the parent Rigidbody kinematic and
 * parents it to grabPoint so it follows the animation. Release hands the object back to physics,
 * and AnimationEnd opens the grabber again.
 */
using UnityEngine;

public class GrabPlayer : MonoBehaviour
{
    public enum GrabberState
    {
        waiting,
        moving
    }
    
    public GameObject grabPoint;
    public GrabberState State;

    private Animator _animator;
    private Rigidbody _currentTarget;

    public void Start()
    {
        _animator = GetComponentInParent<Animator>();
    }

    public void OnTriggerEnter(Collider other)
    {
        // Entries are ignored from a grab until AnimationEnd, so only one target is held at a
        // time.
        if (State == GrabberState.moving)
            return;

        if (other.tag == "PlayerBody" )
        {
            _currentTarget = other.GetComponentInParent<Rigidbody>();
            _currentTarget.isKinematic = true;
            _animator.SetBool("isActivated", true);
            _currentTarget.transform.parent = grabPoint.transform;
            State = GrabberState.moving;
        }
    }

    public void Release()
    {
        // This is skipped if the target has already been reparented elsewhere, so that other
        // parenting is left alone.
        if (_currentTarget != null && _currentTarget.transform.parent == grabPoint.transform)
        {
            _currentTarget.isKinematic = false;
            _currentTarget.transform.parent = null;
        }
        _animator.SetBool("isActivated", false);
    }

    public void AnimationEnd()
    {
        State = GrabberState.waiting;
    }
}
