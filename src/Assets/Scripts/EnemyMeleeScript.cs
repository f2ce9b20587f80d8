using UnityEngine;

/// <summary>
/// Melee enemy. Within enemyRange it turns toward the player and chases. Otherwise it wanders.
/// </summary>
public class EnemyMeleeScript : MonoBehaviour
{
    private GameObject thePlayer;

    //These fields store information about the player position and rotation vectors for the destination.
    Vector3 playerPos;
    Vector3 rotation;

    //Inspector fields to allow adjustment and randomisation.
    [SerializeField] float enemyRange;
    float idealZRotation;
    [SerializeField] float enemyRotateSpeed;
    [SerializeField] float enemyMoveSpeed;
    float targetZRotation;
    [SerializeField] float enemyFov;
    [SerializeField] float maxMovingAngle;
    float calculatedAngle;
    float enemyTimer;
    int idleType;
    bool decided;

    void Start()
    {
        // Looked up once by exact name, so an object named "Player" must exist when this enemy
        // starts.
        thePlayer = GameObject.Find("Player");

        //Calls RandomiseValue for every value to create different rates per enemy.
        enemyMoveSpeed = RandomiseValue(enemyMoveSpeed);
        enemyRotateSpeed = RandomiseValue(enemyRotateSpeed);
        enemyRange = RandomiseValue(enemyRange);
        enemyFov = RandomiseValue(enemyFov);
        maxMovingAngle = RandomiseValue(maxMovingAngle);
    }

    void Update()
    {
        //Updates the timer to determine which movement algorithm to use.
        enemyTimer += Time.deltaTime;

        //If the player has been despawned due to low health, an error is called, so TRY CATCH is used.
        try
        {
            // Reading the transform of a destroyed player throws MissingReferenceException. The
            // catch below ends this frame's work quietly.
            playerPos = thePlayer.transform.position;

            //Based on the distance between the player the enemy will either adopt idle/basic movement or attack and hunt the player.
            if (Vector2.Distance(playerPos, transform.position) < enemyRange)
            {
                Angle();
                Move();
            }
            else
            {
                IdleDecide();
            }
        }
        catch (MissingReferenceException) { }
    }

    void Angle() 
    {
        //Calculates the rotation vector to the player and then adapts it for Unity so that the enemy aims correctly.
        rotation = playerPos - transform.position;
        float angleToPlayer = Mathf.Atan2(rotation.y, rotation.x) * Mathf.Rad2Deg;
        // Atan2 measures from +x, but the enemy moves along its local up, so 90 is subtracted. A
        // player directly above gives 90 - 90 = 0.
        idealZRotation = angleToPlayer - 90;

        //Finds the angle between the player and the rotation explicitly on the z axis to determine if they can SEE the player of run towards the player's position.
        calculatedAngle = Mathf.DeltaAngle(idealZRotation, transform.rotation.eulerAngles.z);

        //If the player is in the enemy FOV, then the enemy begins to face towards the player.
        if (Mathf.Abs(calculatedAngle) < enemyFov)
        {
            // The rotation comes from the stored target before it is stepped. targetZRotation
            // starts at 0, so the first frame in view sets the enemy to 0 degrees.
            transform.rotation = Quaternion.Euler(0, 0, targetZRotation);
            // calculatedAngle is current minus ideal. Stepping against its sign turns toward the
            // player at enemyRotateSpeed degrees per second.
            targetZRotation -= (Mathf.Sign(calculatedAngle) * (enemyRotateSpeed * Time.deltaTime));
        }
    }

    void Move() {

        //Finds the distance between the rotation of the enemy and the idea rotation towards the player and allows movement if this angle is small enough.
        if(Mathf.Abs(Mathf.DeltaAngle(idealZRotation, transform.rotation.eulerAngles.z)) < maxMovingAngle)
        {
            // Local up is the facing direction, so the enemy only advances while facing within
            // maxMovingAngle of the player.
            transform.Translate(enemyMoveSpeed * Time.deltaTime * new Vector3(0, 1, 0));
        }
    }

    void IdleDecide() {

        //Decides for the enemy which movement algorithm should be used.
        idleType = Random.Range(1,5);

        // decided is set during the first second of each 5 second window. It clears once
        // enemyTimer % 10 passes 1.
        if(enemyTimer % 5 < 1 && !decided)
        {
            idleType = Random.Range(1,5);
            decided = true;
        }else if(enemyTimer % 10 > 1 && decided)
        {
            decided = false;
        }

        if(idleType == 1)
        {
            transform.Translate(enemyMoveSpeed/3 * Time.deltaTime * new Vector3(0,1,0));
        }
        else if(idleType == 2)
        {
            // Adds enemyRotateSpeed/1000 degrees per frame, not per second.
            transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + (enemyRotateSpeed/1000));
            transform.Translate(enemyMoveSpeed / 3 * Time.deltaTime * new Vector3(0, 1, 0));
        }
        else if(idleType == 3)
        {
            transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + (enemyRotateSpeed / 1000));
            transform.Translate(enemyMoveSpeed / 3 * Time.deltaTime * new Vector3(0, 1, 0));
        }
    }

    float RandomiseValue(float x)
    {
        // The factor runs from 0.80 to 1.19, so 5 becomes 4.0 to 5.95.
        x *= Random.Range(80, 120)/100.00f;
        return x;
    }

    /// <summary>
    /// Called by a WeakspotScript when the weakspot is struck, and destroys the whole enemy.
    /// </summary>
    public void CollisionDetected(WeakspotScript thingCollided)
    {
        Destroy(gameObject);
    }
}
