using UnityEngine;

/// <summary>
/// Spawns a copy of CreatedItem at SpawnPoint every SpawnDelay seconds.
/// </summary>
public class ItemSpawner : MonoBehaviour
{
    public GameObject SpawnPoint;
    public GameObject CreatedItem;
    public float SpawnDelay;
    float _currentDelay;
    float _previousDelay;

    // Start is called before the first frame update
    void Start()
    {
        _currentDelay = SpawnDelay;
    }

    // Update is called once per frame
    void Update()
    {
        // The timer holds while SpawnDelay is 0, which is how SwitchState pauses the spawner.
        if (SpawnDelay != 0)
            _currentDelay -= Time.deltaTime;
        // Once below zero an item appears and the timer restarts, so with SpawnDelay 2 roughly one
        // item per 2 seconds.
        if (_currentDelay < 0)
        {
            // Position and rotation come from SpawnPoint, not the prefab.
            var item = Instantiate(CreatedItem);
            item.transform.position = SpawnPoint.transform.position;
            item.transform.rotation = SpawnPoint.transform.rotation;
            _currentDelay = SpawnDelay;
        }
    }

    public void SwitchState()
    {
        if (SpawnDelay == 0)
        {
            SpawnDelay = _previousDelay;
            _previousDelay = _currentDelay;
        }
        else
        {
            _previousDelay = SpawnDelay;
            SpawnDelay = 0;
        }
    }
}
