/*
 * Keeps one persistent manager that loads scenes by build index, spawns the player and camera
 * target when scene 1 loads, and shows the death or victory overlays. OnStartGame starts the game
 * once, StartFirstScene hooks SceneIsLoaded to scene loads, and other scripts reach the manager
 * through the static field.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager gameManager;
    public GameObject PlayerPrefab;
    public GameObject StartScenePrefab;
    public GameObject DeathScreen;
    public GameObject VictoryScreen;
    private GameObject _playerObject;
    private int _currentSceneIndex;

    public void OnEnable()
    {
        // The first enabled instance becomes the shared one and survives scene loads; any later
        // instance removes only this component.
        if (gameManager == null)
        {
            gameManager = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
        
    }

    public void StartFirstScene()
    {
        StartScene(1);
        _currentSceneIndex++;
        // The handler is registered only here, so player setup depends on the game having been
        // started through StartFirstScene.
        SceneManager.sceneLoaded += (scene, mode) => SceneIsLoaded(scene, mode);
    }

    public void StartNextScene()
    {
        // Example: index 1 becomes 2, and build scene 2 loads.
        _currentSceneIndex++;
        StartScene(_currentSceneIndex);
    }

    public void SceneIsLoaded(Scene scene, LoadSceneMode mode)
    {
        // Player, camera target and start overlay are only set up when scene 1 loads alone,
        // including reloads from Restart, which also bring the scene index back to 1.
        if (mode == LoadSceneMode.Single && scene.buildIndex == 1)
        {
            _currentSceneIndex = scene.buildIndex;
            _playerObject = Instantiate(PlayerPrefab);
            var playerSpawn = GameObject.FindGameObjectWithTag("SpawnPoint");
            _playerObject.transform.position = playerSpawn.transform.position;
            FindObjectOfType<CameraScript>().Target = _playerObject;
            Instantiate(StartScenePrefab);
        }
    }

    public void StartScene(int index)
    {
        SceneManager.LoadScene(index, LoadSceneMode.Single);
    }

    [ContextMenu("start")]
    public void OnStartGame()
    {
        // This runs only while the index is still 0, so repeated calls neither restart the game
        // nor register the handler again.
        if (_currentSceneIndex == 0)
            StartFirstScene();
    }
    
    [ContextMenu("open")]
    public void OnOpenMenu()
    {
        if (_playerObject != null)
        {
            _playerObject.GetComponent<KeyboardController>().OpenMenu();
        }
    }

    public void ShowDeath()
    {
        Instantiate(DeathScreen);
    }

    public void ShowVictory()
    {
        Instantiate(VictoryScreen);
    }
}
