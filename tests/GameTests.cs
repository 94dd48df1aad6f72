/*
 * Checks the game end to end: each test builds a fresh scene, jumps to chosen steps and drives
 * frames and clicks, then asserts on positions, animator parameters, music and the step counter.
 * Build silences the engine's printing, Go enters a step the way play would, and All and Alive
 * read the live scene, where a destroyed object no longer appears. Time moves in 0.02 s frames, so
 * the expected moments are checked just before and just after.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, then the rules they rest on. Each builds the scene afresh with the
/// example's SceneBuilder and plays it with the stand-in's frames and clicks; the stand-in's scene is
/// shared, so the tests of this one class run one after another.
/// </summary>
public class GameTests {

	static GameScript Build(){
		// The log is static, so the null writer also stays in place for every later build.
		Engine.log = TextWriter.Null;
		return SceneBuilder.Build();
	}

	/// <summary>Leaves the step before, with its flags, as the scenario does.</summary>
	static void Go(GameScript game, int step){
		game.step = step - 1;
		game.incrementStep();
	}

	static T[] All<T>(){
		return Object.FindObjectsOfType<T>();
	}

	static bool Alive(Component c){
		// A destroyed object leaves the engine's object list, so its Transform is no longer found;
		// each GameObject holds exactly one Transform.
		return All<Transform>().Contains(c.transform);
	}

	static EnemyScript[] Enemies(){
		return All<EnemyScript>();
	}

	[Fact]
	public void StartSetsTheWindowAndTheTitleClickReleasesStepZero(){
		GameScript game = Build();
		// One second of frames lets Start run on the first frame, before any click.
		Engine.Run(1);
		Assert.Equal((800, 600), (Screen.width, Screen.height));
		Assert.Same(game.dayCursorTexture, Cursor.texture);
		Assert.Equal(0, game.step);
		Engine.Click(null);
		Assert.False(game.titleAnim.GetBool("Active"));
		Assert.Equal(1, game.step);
	}

	[Fact]
	public void CaptionsShowInTurnAndStepsMoveOnByTimerActionAndPosition(){
		GameScript game = Build();
		game.steps[1].sentences.Add(new Sentence{text = "Second.", time = 1});
		Engine.Run(1);
		Engine.Click(null);
		// The click lands at 1.02 s. The first caption lasts 2 s, so at 2.92 it is still the only
		// one, and by 3.12 it has faded and the 1-second second caption shows. Step 1's 1-second
		// timer then puts step 2 after about 5.1 s.
		Engine.Run(0.1f);
		BasicTextScript first = All<BasicTextScript>().Single();
		Assert.Equal(("A long road lies ahead.", Color.black), (first.text.text, first.text.color));
		Assert.True(first.textAnim.GetBool("Active"));
		Engine.Run(1.8f);
		Assert.Single(All<BasicTextScript>());
		Engine.Run(0.2f);
		Assert.False(first.textAnim.GetBool("Active"));
		Assert.Equal("Second.", All<BasicTextScript>().Last().text.text);
		Engine.Run(1);
		Assert.False(Alive(first));
		Assert.Equal(1, game.step);
		Engine.Run(1.1f);
		Assert.Equal(2, game.step);

		// The other traveller starts at 310 and walks left at 1.5 per second, so reaching 305
		// takes about 3.3 s: the step is still 27 at 3.2 s and 28 by 3.6 s.
		Go(game, 27);
		Engine.Run(3.2f);
		Assert.Equal(27, game.step);
		Engine.Run(0.4f);
		Assert.Equal(28, game.step);
	}

	[Fact]
	public void TheTravellerWalksStopsAndFacesFrontAndTheCameraAndPlanesFollow(){
		GameScript game = Build();
		Transform traveller = game.traveller.transform, camera = game.cameraScript.transform;
		Go(game, 5);
		// Ten seconds at 1.5 per second bring the traveller to 15, short of step 5's x 20, so it
		// keeps walking.
		Engine.Run(10);
		Assert.Equal(1.5f, game.traveller.GetComponent<Rigidbody2D>().velocity.x);
		Assert.Equal(15, traveller.position.x, 1);
		Assert.Equal(17, camera.position.x, 1);
		traveller.position = new Vector3(10, 0, 0);
		Engine.Frame();
		Assert.Equal(15, camera.position.x, 1);
		foreach(PlanParallax plan in All<PlanParallax>()){
			Assert.Equal(camera.position.x * plan.parallax, plan.transform.position.x, 3);
		}

		// Step 6 stops the walk, so neither the traveller nor the camera moves during the next
		// second.
		Go(game, 7);
		float stoppedAt = traveller.position.x, cameraAt = camera.position.x;
		Engine.Run(1);
		Assert.Equal((stoppedAt, cameraAt), (traveller.position.x, camera.position.x));

		traveller.position = new Vector3(stoppedAt - 3, 0, 0);
		// Step 20 turns the traveller to face front, and the camera re-centres on it after it was
		// moved 3 units back.
		Go(game, 21);
		Engine.Run(3);
		Assert.Equal((true, false), (game.traveller.anim.GetBool("Idle"), game.traveller.anim.GetBool("Walk")));
		Assert.Equal(traveller.position.x, camera.position.x);
	}

	[Fact]
	public void TheBagOpensThenEmptiesAndReleasesStepThree(){
		GameScript game = Build();
		BagScript bag = game.bagScript;
		// Before step 3, a bag click changes nothing.
		Engine.Click(bag.gameObject);
		Assert.Equal(0, bag.anim.GetInteger("step"));

		Go(game, 3);
		Animator arrow = bag.arrow.GetComponent<Animator>();
		Assert.Equal((-2.8f, 0.3f, 145f), (arrow.transform.position.x, arrow.transform.position.y, arrow.transform.eulerAngles.z));
		// The first click hides the arrow; a second later it shows again, higher up and turned to
		// 215°.
		Engine.Click(bag.gameObject);
		Assert.Equal(1, bag.anim.GetInteger("step"));
		Assert.False(arrow.GetBool("Active"));
		Engine.Run(1);
		Assert.Equal((-3.9f, 4.2f, 215f), (arrow.transform.position.x, arrow.transform.position.y, arrow.transform.eulerAngles.z));
		Assert.True(arrow.GetBool("Active"));

		Engine.Click(bag.gameObject);
		// The second click empties the bag and ends step 3, the Action step. The arrow goes within
		// a second, but the bag only between 1 and 3 seconds later.
		Assert.Equal((2, 4), (bag.anim.GetInteger("step"), game.step));
		Engine.Run(1);
		Assert.False(Alive(arrow));
		Assert.True(Alive(bag));
		Engine.Run(2);
		Assert.False(Alive(bag));
	}

	[Fact]
	public void ObstaclesNeedTheirClicksAndReleaseTheirStepOnceItWaits(){
		GameScript game = Build();
		ClickableObstacleScript rock = All<ClickableObstacleScript>().First(o => o.gameObject.name == "Rock");
		ClickableObstacleScript bush = All<ClickableObstacleScript>().First(o => o.gameObject.name == "Bush");
		Go(game, 6);
		// The rock hides and stops taking clicks after its third click, and one dust copy emits 30
		// particles at (33, -1, -1).
		Engine.Click(rock.gameObject);
		Engine.Click(rock.gameObject);
		Assert.True(rock.GetComponent<SpriteRenderer>().enabled);
		Engine.Click(rock.gameObject);
		Assert.False(rock.GetComponent<SpriteRenderer>().enabled || rock.GetComponent<BoxCollider2D>().enabled);
		ParticleSystem dust = All<ParticleSystem>().Single();
		Assert.Equal(30, dust.particleCount);
		Assert.Equal((33f, -1f, -1f), (dust.transform.position.x, dust.transform.position.y, dust.transform.position.z));
		// A direct call and a click after clearing add nothing: clickDone stays at 3, and
		// stepLeft, set to 4 in SceneBuilder, reads 1.
		rock.OnMouseDown();
		Engine.Click(rock.gameObject);
		Assert.Equal((3, 1), (rock.clickDone, rock.clickManager.stepLeft));

		Engine.Click(bush.gameObject);
		Assert.True(bush.audioSource.isPlaying);
		// Clearing both obstacles does not move step 6 on; the rock object is removed between 3
		// and 4 seconds after it was cleared.
		Engine.Run(3);
		Assert.Equal(6, game.step);
		Assert.True(Alive(rock));
		Engine.Run(1);
		Assert.False(Alive(rock));

		// Once step 7 starts, its 2-second caption runs first, so the step is still 7 after 1 s
		// and 8 after 2.1 s.
		Go(game, 7);
		Engine.Run(1);
		Assert.Equal((7, false), (game.step, game.eventDone));
		Engine.Run(1.1f);
		Assert.Equal(8, game.step);
	}

	[Fact]
	public void NightFallsAtStepEleven(){
		GameScript game = Build();
		Go(game, 11);
		Assert.True(game.UI.blackScreen.GetBool("Active"));
		Assert.Equal((game.nightMusic, true), (game.music.clip, game.music.isPlaying));
		// The screen goes black as soon as step 11 starts. Behind it the scene turns to night
		// within 2.2 s, with the fire pit copy placed under the camera at y -0.5. The screen
		// clears by 4.2 s, and step 12 follows a second later.
		Engine.Run(2.2f);
		Assert.All(All<BackgroundScript>(), b => Assert.Same(b.nightSprite, b.GetComponent<SpriteRenderer>().sprite));
		Transform fire = game.firePit.transform;
		Assert.Equal((game.cameraScript.transform.position.x, -0.5f), (fire.position.x, fire.position.y));
		Assert.True(game.traveller.anim.GetBool("Sit"));
		Assert.Equal(("MoveToTarget", fire.position.x), (game.cameraScript.mode, game.cameraScript.target.x));
		Assert.Same(game.nightCursorTexture, Cursor.texture);
		Assert.Equal(Color.white, game.UI.textColor);
		Engine.Run(2);
		Assert.False(game.UI.blackScreen.GetBool("Active"));
		Assert.Equal(11, game.step);
		Engine.Run(1);
		Assert.Equal(12, game.step);
		Engine.Run(2);
		// The newest arrow points at the fire from one unit to its left.
		Transform arrow = All<Animator>().Last(a => a.gameObject.name == "Arrow").transform;
		Assert.Equal((fire.position.x - 1, 225f), (arrow.position.x, arrow.eulerAngles.z));
		Assert.Equal(0.8f, arrow.position.y, 4);
	}

	[Fact]
	public void TheFireBurnsDownAndClicksFeedItOnceASecond(){
		GameScript game = Build();
		Go(game, 11);
		Engine.Run(3.2f);
		FireScript fire = game.firePit.GetComponent<FireScript>();
		// After 3.2 s, lifeTime is about 24, and both flame and light scale to lifeTime / 20,
		// which is 1.2 here; they are the copy's own children, not the prefab's.
		Assert.Equal(24, fire.lifeTime, 0);
		Assert.Equal((fire.lifeTime / 20, fire.lifeTime / 20), (fire.flamme.localScale.x, fire.light.localScale.y));
		Assert.NotSame(game.firePitPrefab.GetComponent<FireScript>().flamme, fire.flamme);

		float before = fire.lifeTime;
		// A click adds 3 seconds, less the frame it takes. A second click within the same second
		// adds nothing, and after a second has passed, 34 + 3 is held to 35.
		Engine.Click(fire.gameObject);
		Assert.Equal(before + 3 - 0.02f, fire.lifeTime, 3);
		Engine.Click(fire.gameObject);
		Assert.Equal(before + 3 - 0.04f, fire.lifeTime, 3);
		Engine.Run(1);
		fire.lifeTime = 34;
		Engine.Click(fire.gameObject);
		Assert.Equal(35 - 0.02f, fire.lifeTime, 3);
		fire.lifeTime = 0.01f;
		Engine.Run(0.1f);
		// When lifeTime runs out, the scale stops at 0 rather than going below it.
		Assert.Equal(0, fire.flamme.localScale.x);
	}

	[Fact]
	public void DawnAndDayFollowTheNight(){
		GameScript game = Build();
		Go(game, 11);
		// After 5.2 s the night has reached step 12; Go(13) then starts dawn, with the aurore
		// music played once rather than looped.
		Engine.Run(5.2f);
		GameObject firePit = game.firePit;
		float y = game.traveller.transform.position.y;
		Go(game, 13);
		Assert.True(game.UI.blackScreen.GetBool("Active"));
		Assert.Equal((game.auroreMusic, false, true), (game.music.clip, game.music.loop, game.music.isPlaying));
		Assert.Equal(Color.black, game.UI.textColor);
		Engine.Run(2.2f);
		Assert.All(All<BackgroundScript>(), b => Assert.Same(b.daySprite, b.GetComponent<SpriteRenderer>().sprite));
		Assert.Same(game.dayCursorTexture, Cursor.texture);
		Assert.False(Alive(firePit.transform));
		Assert.False(game.traveller.anim.GetBool("Sit"));
		// Standing up moves the traveller 0.5 higher than where it sat.
		Assert.Equal(y + 0.5f, game.traveller.transform.position.y, 3);
		Engine.Run(3);
		Assert.False(game.UI.blackScreen.GetBool("Active"));
		Assert.Equal(13, game.step);
		Engine.Run(1);
		Assert.Equal(14, game.step);

		Go(game, 15);
		// Step 15 starts the looping day music.
		Assert.Equal((game.dayMusic, true), (game.music.clip, game.music.loop));
	}

	[Fact]
	public void TheBattleSendsTwentyEnemiesByDifficultyAndEndsWhenNoneIsLeft(){
		GameScript game = Build();
		Go(game, 18);
		Assert.Equal(game.battleMusic, game.music.clip);
		var seen = new System.Collections.Generic.List<EnemyScript>();
		bool knockedBack = false;
		// Time.time < 120 stops the loop if the battle never ends the step.
		while(game.step == 18 && Time.time < 120){
			foreach(EnemyScript enemy in Enemies().Except(seen).ToList()){
				seen.Add(enemy);
				ClickableObstacleScript cos = enemy.GetComponent<ClickableObstacleScript>();
				// Expected name, scale, clicks and speed range by arrival order: four scorpions
				// and then three spiders, then stronger mixes from index 7, and at index 19 a last
				// large scorpion with scale 0.7 and 5 clicks.
				int i = seen.Count - 1;
				(string, float, int, float, float) expected = i < 4 ? ("Scorpion", 0.3f, 1, 1, 4) : i < 7 ? ("Spider", 0.3f, 1, 1, 25 / 6f)
					: i == 19 ? ("Scorpion", 0.7f, 5, 1.5f, 1.5f) : enemy.gameObject.name == "Scorpion"
					? (i < 12 ? ("Scorpion", 0.4f, 2, 3.5f, 3.5f) : ("Scorpion", 0.5f, 3, 2.5f, 2.5f))
					: i < 12 ? ("Spider", 0.4f, 3, 1, 3) : ("Spider", 0.5f, 5, 1, 2);
				Assert.Equal(expected.Item1, enemy.gameObject.name);
				Assert.Equal((expected.Item2, expected.Item3), (enemy.transform.localScale.x, cos.clickNeeded));
				Assert.InRange(enemy.speed, expected.Item4, expected.Item5);
				// Every enemy appears 13 units to the right of the camera.
				Assert.Equal(game.cameraScript.transform.position.x + 13, enemy.transform.position.x);
				while(cos.clickDone < cos.clickNeeded){
					Engine.Click(enemy.gameObject);
					// The first click that doesn't clear an enemy knocks it back with velocity (2,
					// 2). Knockback still holds at 0.48 s and has ended by 0.52 s, when the enemy
					// moves left at its own speed.
					if(!knockedBack && cos.clickDone < cos.clickNeeded){
						knockedBack = true;
						Assert.Equal((2f, 2f), (enemy.rigidbody.velocity.x, enemy.rigidbody.velocity.y));
						Engine.Run(0.48f);
						Assert.True(enemy.knockback);
						Engine.Run(0.04f);
						Assert.Equal(-enemy.speed, enemy.rigidbody.velocity.x);
					}
				}
				Assert.False(enemy.GetComponent<BoxCollider2D>().enabled);
			}
			Engine.Frame();
		}
		// Twenty cleared enemies end step 18 and bring back the day music.
		Assert.Equal((20, 19), (seen.Count, game.step));
		Assert.Empty(Enemies());
		Assert.Equal(game.dayMusic, game.music.clip);
	}

	[Fact]
	public void AnEnemyThatTouchesTheTravellerRestartsTheRound(){
		GameScript game = Build();
		Go(game, 18);
		// No clicks are made, so frames run until an enemy reaches the traveller and the screen
		// goes black.
		while(!game.UI.blackScreen.GetBool("Active")){
			Engine.Frame();
		}
		Assert.All(Enemies(), e => Assert.True(e.transform.position.x > game.traveller.transform.position.x + 0.6f));
		Engine.Run(2.1f);
		Assert.Empty(Enemies());
		// The round restarts 2.1 s later with no enemies, the traveller at 115 and the camera at
		// 120, and step 18's caption is shown again. The first new enemy arrives between 2.3 and
		// 2.5 s after that.
		Assert.Equal((115f, 120f), (game.traveller.transform.position.x, game.cameraScript.transform.position.x));
		Assert.False(game.UI.blackScreen.GetBool("Active"));
		Assert.Equal("Scorpions and spiders!", All<BasicTextScript>().Last().text.text);
		Engine.Run(2.3f);
		Assert.Empty(Enemies());
		Engine.Run(0.2f);
		Assert.Equal((1, 19), (Enemies().Length, game.enemyCounter));
		Assert.Equal(18, game.step);
	}

	[Fact]
	public void TheEndingWalksOffPlaysTheEndMusicAndShowsTheCredits(){
		GameScript game = Build();
		// From step 26 the traveller walks again, the camera heads right for x 300 and the music
		// fades.
		Go(game, 26);
		Engine.Run(1);
		Assert.Equal(1.5f, game.traveller.GetComponent<Rigidbody2D>().velocity.x);
		Assert.Equal(("MoveToTarget", 300f, "right"), (game.cameraScript.mode, game.cameraScript.target.x, game.cameraScript.direction));
		Assert.InRange(game.music.volume, 0.1f, 0.3f);

		Go(game, 27);
		// At step 27, the end music plays once at full volume and the other traveller walks left
		// at 1.5.
		Engine.Run(2);
		Assert.Equal((game.endMusic, false, 1f), (game.music.clip, game.music.loop, game.music.volume));
		Assert.Equal(-1.5f, game.otherTraveller.GetComponent<Rigidbody2D>().velocity.x);

		Go(game, 29);
		Assert.Equal("Outro", game.cameraAnim.state);
		CreditScript credits = game.credits;
		Animator[] lines = {credits.madeIn, credits.codeBy, credits.musicBy, credits.artBy, credits.thanksTo};
		foreach(Animator line in lines){
			// Credit lines come on in order: the first about 5 s after step 29 starts, and each
			// next one 2 s after the one before.
			Engine.Run(line == credits.madeIn ? 4.9f : 1.8f);
			Assert.False(line.GetBool("Active"));
			Engine.Run(0.2f);
			Assert.True(line.GetBool("Active"));
		}
	}

	[Fact]
	public void TheCameraPicksItsDirectionOnceAndStopsOnTheTarget(){
		GameScript game = Build();
		CameraScript camera = game.cameraScript;
		camera.target = new Vector2(10, 0);
		// The direction is chosen when the mode changes: the target at 10 lies to the right of 0.
		camera.changeMode("MoveToTarget");
		Assert.Equal("right", camera.direction);
		Engine.Frame();
		// At 0.2 per frame the camera moves 10 units a second, so it reaches 10 within 3 s, and
		// its direction resets to the string "null".
		Assert.Equal(0.2f, camera.transform.position.x, 4);
		Engine.Run(3);
		Assert.Equal((10f, "null"), (camera.transform.position.x, camera.direction));

		game.traveller.transform.position = new Vector3(4, 0, 0);
		// With the traveller at 4 and the camera at 10, the camera picks left.
		camera.changeMode("MoveToPlayerCenter");
		Assert.Equal("left", camera.direction);
		Engine.Run(3);
		Assert.Equal(4, camera.transform.position.x);
	}

	[Fact]
	public void PositionStepsWaitForTheirTravellerInItsDirection(){
		GameScript game = Build();
		game.steps[5].waitTextEnd = false;
		game.step = 5;
		game.traveller.transform.position = new Vector3(20, 0, 0);
		// At exactly x 20, step 5 holds; only past it, at 20.1, does the step move on.
		Engine.Run(0.1f);
		Assert.Equal(5, game.step);
		game.traveller.transform.position = new Vector3(20.1f, 0, 0);
		Engine.Run(0.1f);
		Assert.Equal(6, game.step);

		game.steps[27].waitTextEnd = false;
		game.step = 27;
		// Step 27 watches the other traveller, who walks left: the main traveller far past 305
		// doesn't count, but the other at 304.9 does.
		game.traveller.transform.position = new Vector3(400, 0, 0);
		Engine.Run(0.1f);
		Assert.Equal(27, game.step);
		game.otherTraveller.transform.position = new Vector3(304.9f, 0, 0);
		Engine.Run(0.1f);
		Assert.Equal(28, game.step);
	}

	[Fact]
	public void AStepWithoutWaitTextEndWaitsAlongsideItsTextAndARestartShowsItAgain(){
		GameScript game = Build();
		game.steps[1].waitTextEnd = false;
		Engine.Run(1);
		Engine.Click(null);
		Engine.Run(0.5f);
		// restartStep half a second into step 1 shows its caption again, so two captions exist.
		// The restarted 1-second timer ends the step while that caption is still up, and step 2's
		// caption makes three.
		game.restartStep();
		Engine.Run(0.1f);
		Assert.Equal(2, All<BasicTextScript>().Length);
		Assert.Equal(1, game.step);
		Engine.Run(1);
		Assert.Equal(2, game.step);
		Assert.Equal(3, All<BasicTextScript>().Length);
	}
}
