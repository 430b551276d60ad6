/*
 * Restart reloads build scene 1 through the manager, which respawns the player there.
 */
using UnityEngine;

public class GameOverScreen : MonoBehaviour
{
    public void Restart()
    {
        GameManager.gameManager.StartScene(1);
    }
}
