using UnityEngine;

/// <summary>
/// Camera follow script. The target is assigned in the Inspector.
/// </summary>
public class CameraScript : MonoBehaviour {

	//Designates the player GameObject in the Inspector.
	[SerializeField] Transform target;

	//Determines how smoothed the camera movement is, the higher the value the smoother the movement.
	[SerializeField] float smoothSpeed = 10f;

	//Determines how far away from the player the camera is.
	Vector3 offset = new Vector3(0.0f, 0.0f, -10.0f);

	//The position the camera ideally wants to be in based on the player position.
	Vector3 desiredPosition;

	//The actual position of the camera with smoothing applied.
	Vector3 smoothedPosition;

	/// <summary>
	/// LateUpdate runs after every Update, so the camera follows where the player ended up this
	/// frame. Each frame closes smoothSpeed * deltaTime of the gap, e.g. 10 * 0.016 = 16%.
	/// </summary>
	void LateUpdate() {

		// Stops following once the target is destroyed or left unassigned.
		if (target != null) {

			//Constantly updates the desired positions of the camera based on the player y and x position.
			desiredPosition = target.position + offset;

			//Moves the smoothened position slowly towards the desired position.
			smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed * Time.deltaTime);

			//Sets the camera position to the smoothened position.
			transform.position = smoothedPosition;

		}
	}
}
