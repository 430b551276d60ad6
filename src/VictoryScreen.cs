/*
 * BackToMenu loads build scene 0 through the shared manager.
 */
using UnityEngine;

public class VictoryScreen : MonoBehaviour
{
    public void BackToMenu()
    {
        GameManager.gameManager.StartScene(0);
    }
}
