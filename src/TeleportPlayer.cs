/*
 * Runs one transfer at a time. A PlayerBody trigger collider entering while idle starts the
 * animation, and AnimationEnd moves a player to otherSide or destroys an item, then returns to
 * idle.
 */
using UnityEngine;

public class TeleportPlayer : MonoBehaviour
{
    private enum Status
    {
        empty,
        player,
        item
    }

    public GameObject otherSide;
    private Animator _animator;
    private GameObject _target ;
    private Status _status;

    public void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (_status != Status.empty)
            return;
        
        if (other.isTrigger && other.tag == "PlayerBody")
        {
            var controller = other.GetComponentInParent<KeyboardController>();
            // A KeyboardController in the parents marks the object as a player; otherwise the
            // object of the parent Rigidbody is treated as an item.
            if (controller != null)
            {
                _target = controller.gameObject;
                _animator.SetBool("isActivated", true);
                _status = Status.player;
            }
            else
            {
                _animator.SetBool("isActivated", true);
                var item = other.GetComponentInParent<Rigidbody>();
                _target = item.gameObject;
                _status = Status.item;
            }
        }
    }

    public void AnimationEnd()
    {
        if (_status == Status.player)
        {
            // Only the position is set; velocity and rotation are left as they were.
            _target.transform.position = otherSide.transform.position;
        }

        if (_status == Status.item)
        {
            Destroy(_target);
        }

        _status = Status.empty;
    }
}
