/*
 * Removes the start overlay by destroying its own object.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour
{
    public void StartGame()
    {
        Destroy(gameObject);
    }
}
