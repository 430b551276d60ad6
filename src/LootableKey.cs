/*
 * Pickup that hands its key to the Player-tagged collider entering it, and disappears only if
 * AddKey accepts it.
 */
using UnityEngine;

public class LootableKey : MonoBehaviour
{
    public KeyboardController.keyValue key;
    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (other.GetComponentInParent<KeyboardController>().AddKey(key))
            {
                Destroy(gameObject);
            }
        }
    }
}
