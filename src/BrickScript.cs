/*
 * Breaks a brick on its first hit. It spawns a randomly tinted particle burst parented to the
 * brick, turns off the brick's collider and starts the death animation.
 */
using UnityEngine;

public class BrickScript : MonoBehaviour {
	public ParticleSystem explosionParticles;
	private ParticleSystem gibs;
	private Animator animator;


	void Start () {
		animator = GetComponent<Animator>();
	}
	
	void Update () {
	
	}

	void OnCollisionEnter(Collision collision) {
		// Spawn a brick particle system 
		gibs = Instantiate(explosionParticles, transform.position, transform.rotation) as ParticleSystem;

		
		float randomRed = Random.Range(0.0f, 1.0f);
		float randomGreen = Random.Range(0.0f, 1.0f);
		float randomBlue = Random.Range(0.0f, 1.0f);
		
		
		gibs.startColor = new Color(randomRed, randomGreen, randomBlue, 255);
		gibs.Play();
		gibs.transform.parent = transform;

		Collider collider = GetComponent<Collider>();

		// Without a collider no further collisions reach this brick, so one hit yields one burst.
		collider.enabled = false;

		animator.SetBool("IsDead", true);
	}

	public void DeathAnimationEnded() {
		renderer.enabled = false;
		collider.enabled = false;
		animator.SetBool("IsDead", false);
	}

}
