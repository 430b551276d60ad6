/*
 * Contract for objects the player can trigger with the interact key.
 */
using UnityEngine;

public interface InteractInterface
{
    void Interact();
}
