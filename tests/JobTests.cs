/*
 * Drives the example scene through its text commands and checks the game's behaviour after each
 * one. xUnit builds a new JobTests for every test, so each test starts from a new Scene, whose
 * constructor clears the previous objects and resets the clock. Each frame is 0.02 s, so a wait of
 * t seconds runs t / 0.02 frames. The checks read the scene's public objects, the manager's
 * ballsInPlay list and the clip names in audio.played.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, each on a new example scene; the engine's state is static, so one class.
/// </summary>
public class JobTests {
	private readonly Scene scene = new Scene();

	private int ColumnsStanding() {
		return scene.columns.Count(column => column.activeSelf);
	}

	[Fact]
	public void RoundStartRaisesColumnsThenWaitsABallUnderTheSpawnPoint() {
		// Five frames: one column is up by 0.1 s, two by 0.3 s, three and the spawnBricks sound by
		// 0.5 s, and the ball appears by 0.7 s.
		scene.Run("wait 0.1");
		Assert.Equal(1, ColumnsStanding());
		scene.Run("wait 0.2");
		Assert.Equal(2, ColumnsStanding());
		Assert.DoesNotContain("spawnBricks", scene.audio.played);
		scene.Run("wait 0.2");
		Assert.Equal(3, ColumnsStanding());
		Assert.Contains("spawnBricks", scene.audio.played);
		Assert.Empty(scene.manager.ballsInPlay);
		scene.Run("wait 0.2");
		GameObject ball = Assert.Single(scene.manager.ballsInPlay);
		Assert.Equal("Ball", ball.name);
		Assert.Same(scene.paddle.transform.Find("SpawnPoint"), ball.transform.parent);
		Assert.True(ball.rigidbody.isKinematic);
	}

	[Fact]
	public void PaddleMovesWithTheArrowsAndStopsAtAnEdgeUntilItTurns() {
		scene.Run("right 0.5");
		// 25 frames of right arrow move the paddle from 0 to 10, or 20 units a second, checked to
		// three decimals.
		Assert.Equal(10, scene.paddle.transform.position.x, 3);
		scene.Run("edge");
		// After the edge message, more right arrow leaves it at 10; 0.2 s of left moves it 4 units
		// back to 6, and right then moves it again.
		scene.Run("right 0.5");
		Assert.Equal(10, scene.paddle.transform.position.x, 3);
		scene.Run("left 0.2");
		Assert.Equal(6, scene.paddle.transform.position.x, 3);
		scene.Run("right 0.2");
		Assert.Equal(10, scene.paddle.transform.position.x, 3);
	}

	[Fact]
	public void SpaceLaunchesTheWaitingBallOnlyOnce() {
		scene.Run("wait 1");
		GameObject ball = scene.manager.ballsInPlay[0];
		scene.Run("space left");
		Assert.Null(ball.transform.parent);
		Assert.False(ball.rigidbody.isKinematic);
		// The stub adds forces straight to the velocity, so this vector is the whole launch force.
		Assert.Equal(new Vector3(-1000, 500, 0), ball.rigidbody.velocity);
		scene.Run("space right");
		// A second space changes nothing once the ball is free.
		Assert.Equal(new Vector3(-1000, 500, 0), ball.rigidbody.velocity);
		Assert.Single(scene.manager.ballsInPlay);
	}

	[Fact]
	public void EachContactPlaysItsOwnSoundOnce() {
		scene.Run("wait 1");
		int before = scene.audio.played.Count;
		scene.Run("wall");
		scene.Run("paddle");
		scene.Run("brick 0 0");
		// Skip(before) drops the sounds of the round start, leaving exactly one sound per contact,
		// in order.
		Assert.Equal(new[] { "wallCollision", "paddleCollision", "brickCollision" }, scene.audio.played.Skip(before));
	}

	[Fact]
	public void HitBrickLeavesDebrisAndHidesWhenItsDeathAnimationEnds() {
		scene.Run("wait 1");
		GameObject brick = scene.bricks[1, 2];
		scene.Run("brick 1 2");
		ParticleSystem debris = brick.transform.Find("Debris").GetComponent<ParticleSystem>();
		Assert.True(debris.IsAlive());
		Assert.Equal(brick.transform.position, debris.transform.position);
		Assert.All(new[] { debris.startColor.r, debris.startColor.g, debris.startColor.b }, part => Assert.InRange(part, 0, 1));
		Assert.Equal(1, debris.startColor.a);
		Assert.False(brick.GetComponent<Collider>().enabled);
		Assert.True(brick.GetComponent<Animator>().GetBool("IsDead"));
		// One frame lets Scene.Frame send the end of the death animation.
		scene.Run("wait 0.02");
		Assert.False(brick.GetComponent<Renderer>().enabled);
		Assert.False(brick.GetComponent<Animator>().GetBool("IsDead"));
	}

	[Fact]
	public void BrickThenPaddleReturnsBuildTheComboToExtraBalls() {
		scene.manager.firstBallCombo = 3;
		scene.manager.secondBallCombo = 4;
		scene.Run("wait 1");
		scene.Run("space");
		scene.Run("brick 0 0");
		scene.Run("paddle");
		// A second paddle contact with no brick before it adds no ball.
		scene.Run("paddle");
		Assert.Single(scene.manager.ballsInPlay);
		scene.Run("brick 0 1");
		scene.Run("paddle");
		Assert.Equal(2, scene.manager.ballsInPlay.Count);
		Assert.Null(scene.manager.ballsInPlay[1].transform.parent);
		// The extra ball is free at once and moves straight up.
		Assert.Equal(new Vector3(0, 500, 0), scene.manager.ballsInPlay[1].rigidbody.velocity);
		// Exactly one extraBall entry, so the first extra ball sounded once.
		Assert.Single(scene.audio.played, "extraBall");
		scene.Run("brick 0 2");
		scene.Run("paddle");
		Assert.Equal(3, scene.manager.ballsInPlay.Count);
	}

	[Fact]
	public void LostBallExplodesAndIsReplacedOnlyWhenNoneIsLeft() {
		scene.manager.firstBallCombo = 2;
		scene.Run("wait 1");
		scene.Run("space");
		scene.Run("brick 0 0");
		scene.Run("paddle");
		GameObject lost = scene.manager.ballsInPlay[0];
		scene.Run("ground");
		Assert.Contains("ballExplosion", scene.audio.played);
		Assert.False(lost.GetComponent<Renderer>().enabled);
		Assert.False(lost.GetComponent<Collider>().enabled);
		Assert.True(lost.transform.Find("Explosion").GetComponent<ParticleSystem>().IsAlive());
		Assert.DoesNotContain(lost, scene.manager.ballsInPlay);
		// With one ball still in play, 0.1 s passes without a replacement.
		scene.Run("wait 0.1");
		Assert.Single(scene.manager.ballsInPlay);
		scene.Run("ground");
		Assert.Empty(scene.manager.ballsInPlay);
		scene.Run("wait 0.02");
		// Once no ball is left, one frame brings a new ball held on the spawn point.
		Assert.NotNull(Assert.Single(scene.manager.ballsInPlay).transform.parent);
		// The lost ball is still in GameObject.all after one frame, but is gone within the next
		// second.
		Assert.Contains(lost, GameObject.all);
		scene.Run("wait 1");
		Assert.DoesNotContain(lost, GameObject.all);
	}

	[Fact]
	public void LightFadesTowardItsTargetThenTakesANewOne() {
		scene.Run("wait 2.5");
		// Checked to one decimal place: red is about 0.5 at 2.5 s, and green about 0 at 5.1 s.
		Assert.Equal(0.5, scene.light.color.r, 1);
		scene.Run("wait 2.6");
		Assert.Equal(0, scene.light.color.g, 1);
		Color black = scene.light.color;
		scene.Run("wait 1");
		Assert.NotEqual(black, scene.light.color);
	}

	[Fact]
	public void ExampleAnswersABadCommandAndGoesOn() {
		Assert.Equal("no ball in play", scene.Run("wall"));
		Assert.StartsWith("unknown command", scene.Run("jump"));
		Assert.StartsWith("bad number", scene.Run("wait soon"));
		Assert.StartsWith("no such brick", scene.Run("brick 3 0"));
		// The refused commands ran no frames, so the one frame here gives t=0.02.
		Assert.StartsWith("t=0.02", scene.Run("wait 0.02"));
	}
}
