using UnityEngine;

/// <summary>
/// The powerup manager class. It handles the spawning and bookkeeping of powerups that can be
/// picked up during levels. It acts as an intermediary between such powerup pickups and
/// the GameManager, which is in charge of tracking and destroying objects spawned in the level.
/// </summary>
public class PowerupManager : MonoBehaviour
{
    private static PowerupManager s_Instance = null;
    
    public GameObject spawnPoint;
    
    public float minSpawnDistance = 0.5f;
    
    //These two are the layers that a sphere check ignores when it checks for powerup spawns
    private static int ignoreRaycastLayer = LayerMask.NameToLayer ("Ignore Raycast");
    /// <summary>
    /// Static initialisers run once per domain, so both layers must exist in the project's layer
    /// settings.
    /// </summary>
    private static int playerLayer = LayerMask.NameToLayer("Player");
    //This mask is used in the spherecheck.
    //Add more layers with: 1 << LayerName
    private static int spawnLayerMask = ~(1 << ignoreRaycastLayer | 1 << playerLayer);
    
    public static PowerupManager instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(PowerupManager)) as PowerupManager;
                
                if (s_Instance == null) {
                    Debug.Log("Error: There needs to be exactly one PowerupManager in the scene.");
                }
            }
            
            return s_Instance;
        }
    }
    
    // Use this for initialization
    void OnStart () {
    }
    
    // Update is called once per frame
    void Update () {
        // Hey! You! Set the spawnpoint you chump!
        if (spawnPoint == null) {
            Debug.LogError("No spawn point!!!");
            return;
        }
		// Time since the level loaded, so nextSpawn is relative to the level start.
		float time = Time.timeSinceLevelLoad;
        foreach (PowerupSpawnDefinition powerup in Globals.currentLevel.powerups) {
            GameObject powerupPrefab = powerup.powerupPrefab;
            if (powerupPrefab && time > powerup.nextSpawn
               && GameManager.instance.SpawnsPresent(powerupPrefab) < powerup.maxPickupsInGameAtOnce 
               && powerup.spawnsThisLevel < powerup.maxPickupsPerLevel) {
                
                // This is definitely time to spawn one
                spawn(powerup);
            }
        }
    }
    
    /// <summary>
    /// Spawns the powerup somewhere random.
    /// </summary>
    /// <param name="powerup">
    /// The powerup to spawn.
    /// </param>
    private void spawn(PowerupSpawnDefinition powerup) {
        // To tell if it is clear to spawn at this location
        float range = Mathf.Min(powerup.maximumSpawningRadius,
                                powerup.spawnsThisLevel + Globals.currentLevel.minimumSpawningRadius);
        Transform t = spawnPoint.transform;
        Vector3 p = t.position;
        Vector3 choice = p + t.forward * Random.Range(-range, range) + t.right * Random.Range(-range, range);
        // Make sure the choice is spherically contained in the range
        while ((choice - p).sqrMagnitude > range * range) {
            choice = p + t.forward * Random.Range(-range, range) + t.right * Random.Range(-range, range);
        }
        
        // A blocked spot does not retry this frame; Update tries again next frame because the
        // timer was not advanced.
        if (!Physics.CheckSphere(choice, minSpawnDistance, spawnLayerMask)) {
            // Spawn a fresh one!
            GameObject newPowerup = Instantiate(powerup.powerupPrefab, choice, transform.rotation) as GameObject;
            GameManager.instance.AddPowerup(newPowerup);
            powerup.UpdateSpawnTimer();
            powerup.spawnsThisLevel++;//This one's active now.
        }
    }
    
         /* Update the respawn timer for the powerup when it is picked up. This function is called by a powerup
     when it is picked up and destroyed.
    The actual destroying is done by the GameManager.
    */
    public void PickedUp(GameObject powerup) {
        foreach (PowerupSpawnDefinition powerupDef in Globals.currentLevel.powerups) {
            GameObject powerupPrefab = powerupDef.powerupPrefab;
            // Powerups are matched by tag, so definitions sharing a tag all reset their timers.
            if (powerup && powerupPrefab && powerup.tag == powerupPrefab.tag) {
                // This is the right one
                Debug.Log("Picked up a "+powerupPrefab.name+", resetting timer.");
                powerupDef.UpdateSpawnTimer();
            }
        }
    }
}
