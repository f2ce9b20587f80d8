using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour {

    //Health fields, regarding damage calculations and the actual value of health.
	[SerializeField] int health = 3;
    [SerializeField] float damageTime = 0.25f;


    //Distance fields, regarding how far both the sword should extend and by how much the teleportation should cover.
    [SerializeField] float moveSpeed;
	private float moveHorizontal;
	private float moveVertical;
    [SerializeField] float teleportDistance;
    [SerializeField] float teleportCooldown;
    private float teleportTimer;
    private Vector2 teleportDirection;

    //Rotation fields, handles most of the rotation logic for the player.
    private Vector3 mousePos;
    private Vector3 rotation;

    //How the game handles the player appearance - allows for flashing and different teleportation colours.
    SpriteRenderer spriteRenderer;
    [SerializeField] SpriteRenderer sword;
    [SerializeField] Text healthText;


    void Start () {

        // healthText must be assigned in the Inspector before Start runs.
        healthText.text = health.ToString();
        //When the game begins, the health text is sent the health value in string format via the built in function.

        spriteRenderer = GetComponent<SpriteRenderer>();
        // The cooldown starts elapsed, so teleport is available after the first frame.
        teleportTimer = teleportCooldown;
        //When the game begins, the relevant fields are initialised.
    }

	void Update ()
    {
        teleportTimer += Time.deltaTime;

        //Every frame, the distance moved has to be dependent on which direction the player is being moved along, this takes care of calculating that translation.
        moveHorizontal = Input.GetAxis("Horizontal") * moveSpeed * Time.deltaTime;
        moveVertical = Input.GetAxis("Vertical") * moveSpeed * Time.deltaTime;

        // The axes are not normalised together, so diagonal input moves up to about 1.41 times
        // moveSpeed.
        transform.position += new Vector3(moveHorizontal, moveVertical, 0);

        //Allows the player to rotate towards where the mouse position is, this is for the player so that they can navigate by aiming and shooting/attacking.
        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Only x and y feed Atan2, so the camera-plane z from ScreenToWorldPoint does not matter.
        rotation = mousePos - transform.position;

        //The raw rotation is adapted as because the sprite itself is actually pointing upwards, shifting it 90 degrees gets rid of the bug causing the player to rotate oddly.
        float adapted = Mathf.Atan2(rotation.y, rotation.x) * Mathf.Rad2Deg;

        //This also means that the Z axis has to be adapted, but otherwise rotates via standard euler angles.
        transform.rotation = Quaternion.Euler(0, 0, adapted -90);

        //This controls how the teleportation availability can be shown to the player, so if teleportation is available then the player will be bright blue, otherwise its a weaker blue.
        if(teleportTimer > teleportCooldown)
        {
            spriteRenderer.color = new Color(0.09f,0.36f,0.95f);
        }
        else
        {
            spriteRenderer.color = new Color(0.24f, 0.46f, 0.95f);
        }
        //Teleportation logic - multiple conditions must be met in order to allow the teleport to proceed.
        if (Input.GetAxis("Space") > 0 && teleportTimer > teleportCooldown)
        {
            //Determines the direction the player faces in based on how the player is moving.
            teleportDirection = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
            // Normalizing a zero vector gives zero. Space with no movement input spends the
            // cooldown without moving.
            teleportDirection.Normalize();

            //The teleport moves the player one unit along their current movement direction.
            transform.position += (Vector3) teleportDirection;
            teleportTimer = 0;
        }
    }

    void FlashWhite()
    {
        //The player and the sword are cross-faded to give that sense of white-on-hit usual in video games to convey damage has occurred.
        spriteRenderer.material.color = new Color(1, 1, 1, 0.33f);
        sword.material.color = new Color(1, 1, 1, 0.33f);
    }

    void ReturnColour()
    {
        //Returns the sprite to its usual state once the flash has ended.
        spriteRenderer.material.color = Color.white;
        sword.material.color = Color.white;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        //Handles the collisions between bullets and the player, some errors would occur when collisions between the player and enemies already existed so this was easier.
        if (collision.gameObject.CompareTag("Enemy") || collision.gameObject.CompareTag("Enemy Bullet"))
        {

            // Each new contact with an enemy or enemy bullet costs one health.
            health -= 1;
            healthText.text = health.ToString();

            //Cycle between flashing white and returning to the usual colour for a certain amount of time.
            for(float i = 0; i < damageTime * 3; i+= damageTime)
            {
                // Invoke uses method names as strings, so renaming these methods stops the
                // flashing. With damageTime 0.25, flashes start at 0, 0.25 and 0.5, and returns
                // come 0.125 later each.
                Invoke("FlashWhite", i);
                Invoke("ReturnColour", i + damageTime/2);
            }

            // Reset to 10 so the coroutine can count down from it.
            if (health < 1)
            {
                //The player has a certain health and once it runs out the player is able to restart.
                health = 10;

                //Wait coroutine implemented in order to generate a new damage sequence when the game is resumed.
                StartCoroutine(Wait());
                // Pausing scaled time also halts pending Invoke calls. That is why Wait uses
                // realtime waits.
                Time.timeScale = 0;
            }
        }
    }

    IEnumerator Wait()
    {
        //Allows the player sprite to be flashed white for 0.01s do the damage graphics can be reset relevant to if the game has unpaused.
        yield return new WaitForSecondsRealtime(0.01f);

        // Alpha 0 hides the player and sword during the countdown.
        spriteRenderer.material.color = new Color(1, 1, 1, 0);
        sword.material.color = new Color(1, 1, 1, 0);

        //Waits and decrements till the player has reached 0, this allows the player to restart the game but also gives a little bit of time before starting again.
        for (int i = 0; i < 10; i+=1)
        {
            // Shows 10 down to 1, one per real second, before quitting. Application.Quit is
            // ignored in the editor.
            healthText.text = health.ToString();
            health -= 1;
            yield return new WaitForSecondsRealtime(1f);
        }
        //Once the timer has reached 0, the player has to quit the game.
        Application.Quit();
    }
}
