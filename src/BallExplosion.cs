/*
 * Plays a particle burst on request, then watches it each frame and raises a finish event once the
 * burst dies out.
 */
using UnityEngine;

public class BallExplosion : MonoBehaviour {
	public delegate void BallExplosionEventHandler(ParticleSystem particleSystem);
	public event BallExplosionEventHandler OnBallExplosionDidFinish;
	private bool didStartExploding;
	
	public void PlayExplosion() {
		didStartExploding = true;
		particleSystem.Play ();
	}

	public void Update() { 
		if (didStartExploding && !particleSystem.IsAlive ()) {
			// The flag is reset before the event is raised, so the event fires once per
			// PlayExplosion.
			didStartExploding = false;
			if (OnBallExplosionDidFinish != null) {
				OnBallExplosionDidFinish(particleSystem);
			}

		}
	}
}
