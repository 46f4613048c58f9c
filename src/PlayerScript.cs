/*
 * Moves the paddle sideways with the arrow keys. After a trigger hit, it blocks further travel in
 * the direction it was moving until the player moves the other way.
 */
using UnityEngine;


public class PlayerScript : MonoBehaviour {
	public float movementSpeed = 20.0f;
	
		
	private enum paddleDirection {
		left, right, clear
	};
	private paddleDirection lockedDirection = paddleDirection.clear;
	private paddleDirection currentMovement;

	// Update is called once per frame
	void Update () {
		// Left wins when both arrows are held, since Right is only checked in the else branch.
		if ( Input.GetKey(KeyCode.LeftArrow) && lockedDirection != paddleDirection.left) {
			// Distance scales with frame time: a movementSpeed of 20 at 0.02 s per frame moves the
			// paddle 0.4 units.
			transform.position = new Vector3(transform.position.x-( Time.deltaTime * movementSpeed ), transform.position.y, transform.position.z);
			this.currentMovement = paddleDirection.left;
			this.unlockPaddleDirection(paddleDirection.right);
		}
		else if ( Input.GetKey(KeyCode.RightArrow) && lockedDirection != paddleDirection.right ) {
			transform.position = new Vector3(transform.position.x+( Time.deltaTime * movementSpeed ), transform.position.y, transform.position.z);
			this.currentMovement = paddleDirection.right;
			this.unlockPaddleDirection(paddleDirection.left);
		}
	}

	void OnTriggerEnter() {
		this.lockPaddleDirection(this.currentMovement);
	}

	void lockPaddleDirection(paddleDirection direction) {
		this.lockedDirection = direction;
	}

	void unlockPaddleDirection(paddleDirection direction) {
		this.lockedDirection = paddleDirection.clear;
	}

}
