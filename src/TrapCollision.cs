/*
 * Trap volume that reacts only to trigger colliders tagged PlayerBody: a keyboard-controlled
 * player loses a key, and any other such body has its rigidbody's object destroyed.
 */
using UnityEngine;

public class TrapCollision : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger && other.tag == "PlayerBody")
        {
            KeyboardController controller = other.GetComponentInParent<KeyboardController>();
            if (controller != null)
            {
                controller.LoseKey();
            }
            else
            {
                Destroy(other.GetComponentInParent<Rigidbody>().gameObject);
            }
        }
    }
}
