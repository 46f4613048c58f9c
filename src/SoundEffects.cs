/*
 * Plays a clip for each kind of ball collision by listening to BallScript's static events. It also
 * offers direct calls for the extra-ball, explosion and respawn sounds, all on one AudioSource.
 */
using UnityEngine;

public class SoundEffects : MonoBehaviour {
	public AudioClip brickCollision;
	public AudioClip wallCollision;
	public AudioClip paddleCollision;
	public AudioClip extraBall;
	public AudioClip spawnBricks;
	public AudioClip ballExplosion;

	private AudioSource audioSource;
	
	public void Awake() {
		audioSource = GetComponent<AudioSource>();
	}
	
	public void OnEnable() {
		BallScript.onBallCollideWithWall += CollideWithWall;
		BallScript.onBallCollideWithBrick += CollideWithBrick;
		BallScript.onBallCollideWithGround += CollideWithGround;
		BallScript.onBallCollideWithPaddle += CollideWithPaddle;
	}
	
	public void OnDisable() {
		// Unsubscribing keeps the static events from calling a disabled or destroyed object.
		BallScript.onBallCollideWithWall -= CollideWithWall;
		BallScript.onBallCollideWithBrick -= CollideWithBrick;
		BallScript.onBallCollideWithGround -= CollideWithGround;
		BallScript.onBallCollideWithPaddle -= CollideWithPaddle;
	}

	public void CollideWithPaddle(GameObject ball, GameObject paddle) {
		// PlayOneShot lets clips overlap on the one source without replacing its assigned clip.
		audioSource.PlayOneShot( paddleCollision );
	}

	public void CollideWithGround(GameObject ball, GameObject ground) {
		audioSource.PlayOneShot( ballExplosion );
	}
	
	public void CollideWithWall(GameObject ball, GameObject wall) {
		audioSource.PlayOneShot( wallCollision );
	} 

	public void PlayExtraBallSound() {
		audioSource.PlayOneShot( extraBall );
	}
	
	public void CollideWithBrick(GameObject ball, GameObject block) {
		audioSource.PlayOneShot(brickCollision);
	} 

	public void PlayRespawnSound() {
		// PlayDelayed plays the source's assigned clip, so the clip is set first, and the start is
		// postponed by 0.4 s.
		audio.clip = spawnBricks;
		audioSource.PlayDelayed( 0.4f );
	}

	public void PlayBallExplosion() {
		audioSource.PlayOneShot( ballExplosion );
	}
}
