/*
 * Runs the round. It enables the brick columns one by one and keeps a ball on the paddle while
 * none is in play. It counts brick-to-paddle combos to award extra balls and removes balls that
 * hit the ground. Ball collisions arrive through BallScript's static events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
  	public GameObject[] columns;
	public GameObject soundEffectsObject;
	public GameObject paddle;
	public GameObject ballPrefab;
	public int firstBallCombo = 10;
	public int secondBallCombo = 20;
	public int combosPerExtraBall = 10;
	public int brickPoint = 10;
	public List<GameObject> ballsInPlay = new List<GameObject>();

	private SoundEffects soundEffects;
	/// <summary>
	/// Set by a brick hit and cleared on paddle or ground hits, so a combo counts only paddle
	/// returns that followed at least one brick.
	/// </summary>
	private GameObject previousCollisionObject;
	private int combo = 1;
	private bool columnsReady = false;
	

	public void OnEnable() {
		BallScript.onBallCollideWithBrick += CollideWithBrick;
		BallScript.onBallCollideWithGround += CollideWithGround;
		BallScript.onBallCollideWithPaddle += CollideWithPaddle;
	}
	
	/// <summary>
	/// Unsubscribing matters because the events are static and would otherwise keep calling this
	/// manager.
	/// </summary>
	public void OnDisable() {
		BallScript.onBallCollideWithBrick -= CollideWithBrick;
		BallScript.onBallCollideWithGround -= CollideWithGround;
		BallScript.onBallCollideWithPaddle -= CollideWithPaddle;
	}
	
	public void CollideWithBrick(GameObject ball, GameObject brick) {
		previousCollisionObject = brick;
	}

	 
	
	public void CollideWithPaddle(GameObject ball, GameObject paddle) {
		if (previousCollisionObject != null) {
			combo++;
			previousCollisionObject = null;

			// && binds tighter than ||. With the defaults, a second ball comes at combo 10 with
			// one ball in play, and a third at combo 20 with two.
			if( combo == firstBallCombo && ballsInPlay.Count == 1 || combo == secondBallCombo && ballsInPlay.Count == 2 ) {
				spawnBall();
				launchBall();
				soundEffects.PlayExtraBallSound();
			}
		}
	}

	private void launchBall() {
		GameObject spawnPoint = paddle.transform.Find("SpawnPoint").gameObject;

		// Finds the ball that spawnBall parked and named under the spawn point. Once launched, the
		// ball leaves that parent, so nothing is found.
		Transform ball = spawnPoint.transform.Find("Ball");
		if (ball != null) {
			BallScript script = ball.GetComponent<BallScript>();
			script.LaunchBall();
		}

	}

	IEnumerator enableColumns() {
		for(int i = 0; i < columns.Length; i++) {
			GameObject column = columns[i];
			column.SetActive(true);

			yield return new WaitForSeconds(0.2f);
		}

		StopCoroutine("enableColumns");
		// Example: five columns finish after five 0.2 s waits, about 1 s in all, and only then may
		// Update spawn the first ball.
		columnsReady = true;
	}

	void Awake() {
		soundEffects = soundEffectsObject.GetComponent<SoundEffects>();
		StartCoroutine("enableColumns");

	}

	public void CollideWithGround(GameObject ball, GameObject ground) {
		previousCollisionObject = null;

		BallScript script = ball.GetComponent<BallScript>();
		script.Explode();
		ballsInPlay.Remove(ball);

		
		combo = 0;
	}



	private void spawnBall() {
		GameObject spawnPoint = paddle.transform.Find("SpawnPoint").gameObject;

		
		GameObject ball = Instantiate(ballPrefab, spawnPoint.transform.position, Quaternion.identity) as GameObject;
		ball.transform.localScale = Vector3.one;
		ball.transform.parent = spawnPoint.transform;
		ball.transform.name = "Ball";
		ball.rigidbody.isKinematic = true;

		ballsInPlay.Add(ball);
	}

	// Use this for initialization
	void Start () {	
		// In Start, not Awake, so the sound effects object has woken and set its audio source.
		soundEffects.PlayRespawnSound();
	}
	
	// Update is called once per frame
	void Update () {

		if ( Input.GetKey(KeyCode.Space) ) {
			launchBall();
		}

		if( columnsReady && ballsInPlay.Count == 0 ) {
			spawnBall();
		}
	}
}
