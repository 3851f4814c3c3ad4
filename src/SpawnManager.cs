/*
 * Spawns enemies for the current level at objects tagged Respawn. OnStart initialises every
 * EnemySpawnDefinition, and each frame Update checks each definition: once its minimum gap since
 * lastSpawn has passed and the GameManager's enemy count is under that definition's cap, every
 * spawn point gets a random roll against spawnChance while enemies remain to spawn.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    private static SpawnManager s_Instance;
    
    /// <summary>
    /// The distance to drop a new enemy down before it starts moving.
    /// </summary>
    public float dropDownDistance = 3f;
    
    public static SpawnManager instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(SpawnManager)) as SpawnManager;
                
                if (s_Instance == null) {
                    Debug.Log("Error: There needs to be exactly one SpawnManager in the scene.");
                }
            }
            
            return s_Instance;
        }
    }
    
    // Use this for initialization
    void OnStart () {
        foreach (EnemySpawnDefinition enemy in Globals.currentLevel.enemies) {
            enemy.Init();
        }
    }
    
    void Update () {
        float time = Time.time;
        foreach (EnemySpawnDefinition enemy in Globals.currentLevel.enemies) {
            if (time > (enemy.lastSpawn + enemy.minSecondsBetwenSpawn)
                 && GameManager.instance.EnemyCount() < enemy.maxEnemyCount) {
                // Might need to spawn a new enemy!
                GameObject[] spawns = GameObject.FindGameObjectsWithTag("Respawn");
                foreach (GameObject spawn in spawns) {
                    // The cap is checked again at each spawn point because one frame may spawn at
                    // several points.
                    if (GameManager.instance.EnemyCount() < enemy.maxEnemyCount
                         && Random.value < enemy.spawnChance
                         && (enemy.enemiesRemainingToSpawn > 0)) {
                        Vector3 thePosition = spawn.transform.position;
                        // New enemies appear dropDownDistance below the spawn point, 3 units down
                        // with the default value.
                        GameObject newEnemy = (GameObject) Instantiate(enemy.enemyPrefab, thePosition - new Vector3(0.0f, dropDownDistance, 0.0f), spawn.transform.rotation);
                        GameManager.instance.enemyList.Add(newEnemy);
                        // Stamping the time of the latest spawn restarts the minimum gap before
                        // this definition can spawn again.
                        enemy.lastSpawn = time;
                        enemy.enemiesRemainingToSpawn--;
                    }
                }
           
            }
        }
    }
}
