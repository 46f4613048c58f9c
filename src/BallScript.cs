/*
 * Drives one ball. The ball waits under the paddle until launched and reports each collision, by
 * tag, through static events that every listener hears. On Explode it hides itself, plays its
 * child explosion and destroys its GameObject when that explosion finishes.
 */
using UnityEngine;

public class BallScript : MonoBehaviour {
	public delegate void BallEventHandler( GameObject ball, GameObject collision );
	public static event BallEventHandler onBallCollideWithWall;
	public static event BallEventHandler onBallCollideWithBrick;
	public static event BallEventHandler onBallCollideWithGround;
	public static event BallEventHandler onBallCollideWithPaddle;
	public float minimumSpeed = 500f;
	
	private BallExplosion ballExplosion;
	private GameObject explosionObject;

	private void removeBallFromGame( ParticleSystem explosionSystem) { 
		Destroy( this.gameObject );
	}
	public void OnEnable() {
		// Relies on Awake having already found the child explosion, since Unity runs Awake before
		// OnEnable.
		ballExplosion.OnBallExplosionDidFinish += removeBallFromGame;
	}
	
	public void OnDisable() {
		ballExplosion.OnBallExplosionDidFinish -= removeBallFromGame;
	}
	
	private void Awake() {
		explosionObject = this.transform.FindChild("Explosion").gameObject;
		ballExplosion = explosionObject.GetComponent<BallExplosion>();
	}
	
	private void Update() {
		// A parent means the ball still rides the paddle. Once launched it is detached, so Space
		// no longer relaunches it.
		if ((Input.GetKeyDown(KeyCode.Space)) && this.transform.parent != null) {
			LaunchBall();
		}
	}


	
	/// <summary>
	/// The collider and renderer are turned off so the dead ball stops hitting things while the
	/// particles play.
	/// </summary>
	public void Explode() {
		rigidbody.velocity = Vector3.zero;
		renderer.enabled = false;
		collider.enabled = false;

		explosionObject.SetActive( true );
		ballExplosion.PlayExplosion();
	}
	
	public void LaunchBall() {
		if (this.transform.parent)
			this.transform.parent = null;
		
		rigidbody.isKinematic = false;
		// Example: a minimumSpeed of 500 with a horizontal axis of 0.5 pushes with (500, 500, 0).
		// With no input the ball goes straight up.
		rigidbody.AddForce((minimumSpeed * Input.GetAxis("Horizontal"))*2, minimumSpeed, 0f);

		
	}
	
	private void OnCollisionEnter(Collision collision) {
		if( collision.gameObject.tag.Equals("Wall") && onBallCollideWithWall != null ) {
			onBallCollideWithWall( this.transform.gameObject, collision.gameObject );
		}

		if( collision.gameObject.tag.Equals("Paddle") && onBallCollideWithPaddle != null ) {
			onBallCollideWithPaddle( this.transform.gameObject, collision.gameObject );
		}
			
		if( collision.gameObject.tag == "Brick" && onBallCollideWithBrick != null ) {
			onBallCollideWithBrick( this.gameObject, collision.gameObject );
		}

		if( collision.gameObject.tag.Equals("Ground") && onBallCollideWithGround != null ) {
			onBallCollideWithGround( this.transform.gameObject, collision.gameObject );
		}
	}
}
