using UnityEngine;

/// <summary>
/// Spawner that jumps to a random point around the player each second and periodically creates
/// enemies there.
/// </summary>
public class EnemySpawnScript : MonoBehaviour
{
    [SerializeField] float minDistance;
    [SerializeField] float maxDistance;

    float totalTimer;
    float timer;
    float enemyTimer;
    [SerializeField] float startingEnemies;
    [SerializeField] float enemyCooldown;
    [SerializeField] float maxEnemies;
    [SerializeField] int difficultyTime = 200;

    [SerializeField] GameObject basicEnemy;
    [SerializeField] GameObject rangedEnemy;
    [SerializeField] GameObject turretEnemy;
    private GameObject enemy;
    int enemyNo;

    [SerializeField] float minX;
    [SerializeField] float maxX;
    [SerializeField] float minY;
    [SerializeField] float maxY;

    private GameObject player;
    Vector3 playerPos;
    Vector3 idealPos;

    void Start()
    {
        player = GameObject.Find("Player");
        // Places the spawner before the first spawn, so it never spawns at its scene position.
        UpdatePos();
    }

    void Update()
    {
        //Some of the Update is related to the difficulty being increased over time. This sets the maximum amount of enemies.

        timer += Time.deltaTime;
        enemyTimer += Time.deltaTime;
        totalTimer += Time.deltaTime;

        // The cap grows linearly and overwrites the Inspector value every frame. With 5 starting
        // enemies and difficultyTime 200, it is 10 at 200 s and 15 at 400 s.
        maxEnemies = (totalTimer / difficultyTime + 1) * startingEnemies;

        if (timer >= 1.0f)
        {

            //Teleports the spawner around X and Y around the player.

            UpdatePos();
            timer = 0.0f;
        }

        if(enemyTimer >= enemyCooldown)
        {
            //Some of the spawning of enemies is related to the timer regarding when to spawn - this is separated from the Update on purpose to ensure enemies aren't doubled up.

            SpawnEnemies();
            enemyTimer = 0.0f;
        }
    }

    /// <summary>
    /// Spawns only while the tagged count is below maxEnemies - 0.5. A cap of 7.4 allows up to 6
    /// enemies before this spawn.
    /// </summary>
    void SpawnEnemies()
    {
        //Before spawning enemies, checks how many enemies are currently in battle.

        if(GameObject.FindGameObjectsWithTag("Enemy").Length < maxEnemies - 0.5f)
        {
            // Yields 1 to 99, so the chances are basic 60/99, ranged 30/99 and turret 9/99.
            enemyNo = Random.Range(1, 100);

            if(enemyNo <= 60)
            {
                enemy = basicEnemy;
            }
            else if(enemyNo > 60 && enemyNo <= 90)
            {
                enemy = rangedEnemy;
            }
            else if(enemyNo > 90)
            {
                enemy = turretEnemy;
            }

            //Spawns a random enemy based on the above chance using a random number.

            Instantiate(enemy, transform.position, Quaternion.Euler(0, 0, Random.Range(0, 360)));

        }

    }

    void UpdatePos()
    {

        //Sets new position for the spawner based around position.

        playerPos = player.transform.position;

        // The box must contain points between minDistance and maxDistance from the player.
        // Otherwise the loop below never ends.
        idealPos = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), 0);

        //Spawner cannot be spawned too close to the player so if a position is too close then it generates another new position until it is valid.

        while(Vector3.Distance(idealPos, playerPos) <= minDistance || Vector3.Distance(idealPos, playerPos) >= maxDistance)
        {
            idealPos = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), 0);
        }

        transform.position = idealPos;
    }
}
