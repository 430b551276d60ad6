/*
 * Shows the victory screen when a PlayerBody trigger collider enters, but only if its object has a
 * KeyboardController in its parents.
 */
using UnityEngine;

public class EndOfLevelZone : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger && other.tag == "PlayerBody")
        {
            var controller = other.GetComponentInParent<KeyboardController>();
            if (controller != null)
            {
                GameManager.gameManager.ShowVictory();
            }
        }
    }
}
