using UnityEngine;

public class EnemyBulletScript : MonoBehaviour {

	private Collider2D myCollider;

    //Adds fields to the inspector.

    [SerializeField] float bulletSpeed;
    [SerializeField] float bulletTimer;
    [SerializeField] float bulletCooldown;

    void Start() {

        myCollider = GetComponent<Collider2D>();
        myCollider.enabled = true;
    }

	void Update() {

		// The timer starts from its Inspector value, so a nonzero value shortens both the launch
		// delay and the 10 second lifetime.
		bulletTimer += Time.deltaTime;

		//Moves the bullet forwards at a set speed.
		if(bulletTimer> bulletCooldown)
        {
			// Translate is in local space, so the bullet travels along its own up direction.
			transform.Translate(new Vector3(0, bulletSpeed * Time.deltaTime, 0));
        }

		//Bullets are destroyed after 10 seconds.
		if (bulletTimer > 10)
        {
            Destroy(gameObject);
        }
	}

	private void OnCollisionEnter2D(Collision2D collision)
    {
        Destroy(gameObject);

        //As soon as the bullet collides with anything it is automatically destroyed.
    }
}
