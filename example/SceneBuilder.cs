/*
 * Builds the whole playable scene in one pass and returns the GameScript that drives it. Build
 * first clears the engine's scene and clock, then creates each object with Make and the small
 * helpers below, and assigns the references that the scripts read. Objects meant to be copied
 * later (the caption, arrow, dust, fire pit and enemies) are taken out of the live scene with
 * Engine.Prefab right after they are made. The step list comes last: its order sets each step's
 * number, and the flag lines after it address steps by that number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Step.WaitMode;

/// <summary>
/// Does the scene's part: creates the game's objects with the engine stand-in and wires the fields
/// that the scripts read. Art and sound are blank named placeholders.
/// </summary>
public static class SceneBuilder {

	public static GameScript Build(){
		// Clearing first matters when Build runs more than once, as each test does: otherwise
		// objects, timers and collision pairs from an earlier scene would stay live, and Time.time
		// would not restart from zero.
		Engine.Clear();
		GameObject game = new GameObject("Game");
		GameScript gameScript = game.AddComponent<GameScript>();
		gameScript.music = game.AddComponent<AudioSource>();
		gameScript.auroreMusic = new AudioClip{name = "aurore"};
		gameScript.dayMusic = new AudioClip{name = "day"};
		gameScript.nightMusic = new AudioClip{name = "night"};
		gameScript.battleMusic = new AudioClip{name = "battle"};
		gameScript.endMusic = new AudioClip{name = "end"};
		gameScript.dayCursorTexture = new Texture2D{name = "dayCursor"};
		gameScript.nightCursorTexture = new Texture2D{name = "nightCursor"};
		gameScript.titleAnim = Make<Animator>("Title", 0, 0);
		// Set before the first frame, so the title is showing when play starts; the first click on
		// empty space turns it off.
		gameScript.titleAnim.SetBool("Active", true);

		CameraScript cameraScript = gameScript.cameraScript = Make<CameraScript>("Camera", 0, 0);
		cameraScript.mode = "DontMove";
		// The Rigidbody2D lets each frame move the camera by its velocity; with no collider, the
		// camera takes no part in collisions.
		cameraScript.gameObject.AddComponent<Rigidbody2D>();
		gameScript.cameraAnim = cameraScript.gameObject.AddComponent<Animator>();

		// The main traveller starts at x 0 facing right; the other waits at x 310 facing left,
		// beyond the last position step at 305.
		gameScript.traveller = Traveller("Traveller", 0, "right", gameScript);
		gameScript.otherTraveller = Traveller("OtherTraveller", 310, "left", gameScript);
		cameraScript.traveller = gameScript.traveller.transform;

		gameScript.UI = Make<UIScript>("UI", 0, 0);
		gameScript.UI.blackScreen = Make<Animator>("BlackScreen", 0, 0);
		GameObject caption = new GameObject("Caption");
		// Adding the RectTransform replaces the plain Transform that every GameObject starts with,
		// so the caption and each copy of it carry a RectTransform.
		caption.AddComponent<RectTransform>();
		BasicTextScript basicText = caption.AddComponent<BasicTextScript>();
		basicText.textAnim = caption.AddComponent<Animator>();
		basicText.text = caption.AddComponent<Text>();
		// Prefab takes the caption out of the live scene, so it gets no frame calls of its own and
		// only serves as the original that shown captions are copied from.
		gameScript.UI.basicText = Engine.Prefab(caption);

		gameScript.credits = Make<CreditScript>("Credits", 0, 0);
		gameScript.credits.madeIn = Make<Animator>("MadeIn", 0, 0);
		gameScript.credits.codeBy = Make<Animator>("CodeBy", 0, 0);
		gameScript.credits.musicBy = Make<Animator>("MusicBy", 0, 0);
		gameScript.credits.artBy = Make<Animator>("ArtBy", 0, 0);
		gameScript.credits.thanksTo = Make<Animator>("ThanksTo", 0, 0);

		BagScript bag = gameScript.bagScript = Make<BagScript>("Bag", -3.5f, -1);
		bag.gameScript = gameScript;
		bag.anim = bag.gameObject.AddComponent<Animator>();
		// A click reaches a GameObject's behaviours only while it has an enabled BoxCollider2D, so
		// the bag, the obstacles, the fire pit and the enemies all get one.
		bag.gameObject.AddComponent<BoxCollider2D>();
		gameScript.arrowPrefab = Engine.Prefab(Make<Animator>("Arrow", 0, 0).gameObject);

		GameObject dust = Engine.Prefab(Make<ParticleSystem>("Dust", 0, 0).gameObject);
		ClickManagerScript clickManager = Make<ClickManagerScript>("ClickManager", 0, 0);
		clickManager.gameScript = gameScript;
		clickManager.step = 7;
		clickManager.stepLeft = 4;
		// The rock takes three clicks to clear; the bush keeps its default clickNeeded and also
		// plays its rustle clip.
		Obstacle("Rock", 33, dust).clickNeeded = 3;
		ClickableObstacleScript bush = Obstacle("Bush", 36, dust);
		bush.makeSound = true;
		bush.sound = new AudioClip{name = "rustle"};
		bush.audioSource = bush.gameObject.AddComponent<AudioSource>();
		bush.audioSource.clip = bush.sound;
		// Only Rock and Bush are live at this point; the enemies built later carry their own
		// ClickableObstacleScript but are made into prefabs, so this loop never sets their
		// clickManager.
		foreach(ClickableObstacleScript obstacle in Object.FindObjectsOfType<ClickableObstacleScript>()){
			obstacle.clickManager = clickManager;
		}

		// The parallax factor sets how far each plane follows the camera: the tests expect plane x
		// = camera x × parallax, so a camera at 15 puts Sky at 13.5 and Dunes at 7.5.
		Background("Sky", 0.9f, cameraScript);
		Background("Dunes", 0.5f, cameraScript);

		FireScript fire = Make<FireScript>("FirePit", 0, 0);
		fire.flamme = Make<Transform>("Flamme", 0, 0);
		fire.light = Make<Transform>("Light", 0, 0);
		// Parenting keeps the flame's and light's world position and makes them children of the
		// pit. Prefab then removes them together with the pit, and each copy gets its own flame
		// and light, with the FireScript fields pointing at them.
		fire.flamme.SetParent(fire.transform);
		fire.light.SetParent(fire.transform);
		fire.gameObject.AddComponent<BoxCollider2D>();
		gameScript.firePitPrefab = Engine.Prefab(fire.gameObject);

		gameScript.scorpion = Enemy("Scorpion", dust);
		gameScript.spider = Enemy("Spider", dust);

		// The list index is the step number that GameScript.step, the flag lines below and the
		// tests use; inserting or removing an entry shifts every later number.
		gameScript.steps = new List<Step>{
			Say(Action, 0, null),
			Say(Timer, 1, "A long road lies ahead."),
			Say(Timer, 0.5f, "My bag feels heavy."),
			Say(Action, 0, "Let me see what is inside."),
			Say(Timer, 1, "Time to go."),
			Say(Position, 20, "The path winds through the sand."),
			Say(Position, 30, "Something blocks the way."),
			Say(Action, 0, "Clear the path."),
			Say(Position, 60, "The wind rises."),
			Say(Position, 80, "The sun is low."),
			Say(Timer, 1, "I will stop here."),
			Say(Battle, 0, "Night falls."),
			Say(Timer, 20, "Keep the fire alive."),
			Say(Battle, 0, "Dawn at last."),
			Say(Timer, 1, "A new day."),
			Say(Timer, 1, "On the road again."),
			Say(Position, 105, "The sand moves."),
			Say(Position, 115, "What is that noise?"),
			Say(Action, 0, "Scorpions and spiders!"),
			Say(Timer, 1, "They are gone."),
			Say(Timer, 1, "I look around."),
			Say(Timer, 1, "Nobody."),
			Say(Timer, 1, "Only the desert."),
			Say(Timer, 1, "And the road."),
			Say(Timer, 1, "I think of home."),
			Say(Timer, 1, "It is time."),
			Say(Timer, 4, "I walk on."),
			Say(Position, 305, "Someone comes."),
			Say(Timer, 2, "A traveller, like me."),
			Say(Action, 0, "The end."),
		};
		// Without waitTextEnd, step 3 waits for its bag action while its caption is still showing,
		// rather than after the caption.
		gameScript.steps[3].waitTextEnd = false;
		gameScript.steps[4].startWalk = true;
		gameScript.steps[6].stopWalk = true;
		gameScript.steps[7].startWalk = true;
		gameScript.steps[9].stopWalk = true;
		gameScript.steps[15].startWalk = true;
		gameScript.steps[17].stopWalk = true;
		gameScript.steps[20].frontIdle = true;
		// Steps 27 and 28 act on the other traveller: 27 waits until it passes x 305 going left,
		// and 28 turns it to face front.
		gameScript.steps[27].otherTraveller = true;
		gameScript.steps[27].stopWalk = true;
		gameScript.steps[28].otherTraveller = true;
		gameScript.steps[28].frontIdle = true;
		return gameScript;
	}

	static T Make<T>(string name, float x, float y) where T : Component, new() {
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		// GetComponent comes first because every GameObject already has a Transform, and adding
		// another would replace it and lose the position just set; Make<Transform> therefore
		// returns the existing one.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// One value fills both time and targetPosition, and the mode decides which counts: Say(Timer,
	/// 1, …) waits 1 second, while Say(Position, 20, …) waits for x 20. Null text, as in step 0,
	/// leaves the sentence list empty; any other text becomes a single caption at (0, 200) lasting
	/// 2 seconds.
	/// </summary>
	static Step Say(Step.WaitMode mode, float value, string text){
		Step step = new Step{mode = mode, time = value, targetPosition = value, sentences = new List<Sentence>()};
		if(text != null){
			step.sentences.Add(new Sentence{text = text, position = new Vector2(0, 200), time = 2});
		}
		return step;
	}

	static TravellerScript Traveller(string name, float x, string direction, GameScript gameScript){
		TravellerScript traveller = Make<TravellerScript>(name, x, 0);
		traveller.direction = direction;
		traveller.gameScript = gameScript;
		traveller.anim = traveller.gameObject.AddComponent<Animator>();
		// A collision is raised only when at least one side of a pair has a Rigidbody2D. The
		// traveller's body therefore makes its overlaps with the rock and the bush count, and it
		// also lets each frame move the traveller by its velocity.
		traveller.gameObject.AddComponent<Rigidbody2D>();
		traveller.gameObject.AddComponent<BoxCollider2D>();
		return traveller;
	}

	static ClickableObstacleScript Obstacle(string name, float x, GameObject dust){
		ClickableObstacleScript obstacle = Make<ClickableObstacleScript>(name, x, 0);
		obstacle.dustParticles = dust;
		obstacle.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite{name = name};
		obstacle.gameObject.AddComponent<BoxCollider2D>();
		return obstacle;
	}

	static void Background(string name, float parallax, CameraScript cameraScript){
		BackgroundScript background = Make<BackgroundScript>(name, 0, 0);
		// The tag lets code find every plane with FindGameObjectsWithTag; the renderer starts on
		// the day sprite.
		background.gameObject.tag = "Background";
		background.daySprite = new Sprite{name = name + "Day"};
		background.nightSprite = new Sprite{name = name + "Night"};
		background.gameObject.AddComponent<SpriteRenderer>().sprite = background.daySprite;
		PlanParallax plan = background.gameObject.AddComponent<PlanParallax>();
		plan.parallax = parallax;
		plan.cameraTransform = cameraScript.transform;
	}

	/// <summary>
	/// Builds a scorpion or spider original: tagged Enemy, moved by its Rigidbody2D, cleared by
	/// clicks through its own ClickableObstacleScript, and kept out of the scene as a prefab for
	/// the battle to copy.
	/// </summary>
	static GameObject Enemy(string name, GameObject dust){
		EnemyScript enemy = Make<EnemyScript>(name, 0, 0);
		enemy.gameObject.tag = "Enemy";
		enemy.rigidbody = enemy.gameObject.AddComponent<Rigidbody2D>();
		enemy.gameObject.AddComponent<ClickableObstacleScript>().dustParticles = dust;
		enemy.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite{name = name};
		enemy.gameObject.AddComponent<BoxCollider2D>();
		return Engine.Prefab(enemy.gameObject);
	}
}
