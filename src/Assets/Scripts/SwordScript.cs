using UnityEngine;
using UnityEngine.UI;

public class SwordScript : MonoBehaviour
{
    //Handles the melee logic related to the score as well as the melee behaviour itself.
    float melee;
    [SerializeField] float meleeCooldown;
    float meleeTimer;
    /// <summary>
    /// meleeCooldown must exceed meleeExtendTime. Otherwise a second press before retraction
    /// extends twice but retracts once.
    /// </summary>
    [SerializeField] float meleeExtendTime;
    [SerializeField] float meleeExtendDistance;
    bool extended;

    //Shows the score to the player and increments it when different criteria are met.
    int gameScore;
    [SerializeField] Text scoreText;

    void Start()
    {
        //Ensures the user doesn't attack at the start of the game by initialising the timer to be already passed the designated cooldown time.

        scoreText.text = gameScore.ToString();
        meleeTimer = meleeCooldown;
    }

    void Update()
    {
        //Logic for the timer controlling melee.
        meleeTimer += Time.deltaTime;
        // "Left click" must be defined as an input axis, or GetAxis throws.
        melee = Input.GetAxis("Left click");

        //Allows the sword to extend forward towards the rotation the player faces when the user presses a button.
        if (melee > 0 && meleeTimer > meleeCooldown)
        {
            //Any amount of time the user must wait is reset and must populate.
            meleeTimer = 0;

            //The sword is shifted to extend outwards by a certain amount.
            transform.localPosition += new Vector3(0, meleeExtendDistance, 0);

            //Adopts a bool to determine if the sword is extended or not visually.
            extended = true;
        }

        //Once a certain amount of time has passed, the user is preferred to return to the normal position of the sword.
        if (meleeTimer > meleeExtendTime && extended == true)
        {
            //The sword is mirrored backwards to revert back to its usual position.
            transform.localPosition -= new Vector3(0, meleeExtendDistance, 0);

            //The bool determining its position is set to false to tell other methods to avoid reverting it's position once more.
            extended = false;
        }
    }

    /// <summary>
    /// Scores once per trigger entry, so every weakspot the extended sword enters adds a point.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //When any enemy weakspot is hit by the sword then the user is awarded a score point.
        if(collision.gameObject.CompareTag("Enemy Weakspot"))
        {
            gameScore++;
            scoreText.text = gameScore.ToString();
        }
    }
}
