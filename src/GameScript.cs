/*
 * Drives the scripted scenario as a list of steps. Update shows each step's sentences one after
 * another through the UI, then waits on a timer, an outside eventDone flag or a traveller's x
 * position before incrementStep advances. incrementStep applies the finished step's walk flags to
 * the travellers and camera, then stepStartAction runs hard-coded effects for particular step
 * numbers. These effects include music changes, delayed day and night switches, the enemy battle
 * coroutine and the credits. The waiting flags are shared state that restartStep and incrementStep
 * always clear together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameScript : MonoBehaviour {

	public TravellerScript traveller;
	public TravellerScript otherTraveller;
	public CameraScript cameraScript;
	public Animator cameraAnim;
	public CreditScript credits;
	/// <summary>
	/// chrono counts down only while waitingTime is set, and textChrono only while waitingText is
	/// set.
	/// </summary>
	public float chrono;
	public bool createEnemy;
	/// <summary>
	/// Holds the number of spawns left in the battle. generateEnnemies and startRestartBattle both
	/// reset it to 20.
	/// </summary>
	public int enemyCounter = 30;
	public bool stillEnemies = true;

	/// <summary>
	/// Indexed by step. Once step reaches steps.Count, Update stops running sentences and waits.
	/// </summary>
	public List<Step> steps;

	public Animator titleAnim;
	public UIScript UI;
	public int step;

	public int textCounter;
	public float textChrono;
	public bool waitingTime;
	public bool waitingAction;
	public bool waitingText;
	public bool waitingPosition;
	/// <summary>
	/// Set by other scripts, the title click or the battle coroutine; it only matters while an
	/// Action step is armed.
	/// </summary>
	public bool eventDone;
	public AudioSource music;

	public BagScript bagScript;

	public GameObject firePit;
	public GameObject firePitPrefab;
	public GameObject scorpion;
	public GameObject spider;
	public AudioClip auroreMusic;
	public AudioClip dayMusic;
	public AudioClip nightMusic;
	public AudioClip battleMusic;
	public AudioClip endMusic;
	public GameObject arrowPrefab;
	private IEnumerator musicFadeOutCoroutine; //Coroutine from musicFadeOut

    
	public Texture2D dayCursorTexture;
	public Texture2D nightCursorTexture;
	public CursorMode cursorMode = CursorMode.Auto;
	public Vector2 hotSpot = Vector2.zero;

	// Use this for initialization
	void Start () {
		Screen.SetResolution(800, 600, false);
		Cursor.SetCursor(dayCursorTexture, hotSpot, cursorMode);
	}
	
	// Update is called once per frame
	void Update () {
		// Any left click on step 0 hides the title and sets eventDone, which advances step 0 if it
		// is an Action step.
		if(Input.GetMouseButtonDown(0) && step == 0){
			titleAnim.SetBool("Active",false);
			eventDone = true;
		}

		if(waitingTime){
			chrono -= Time.deltaTime;
		}

		if(waitingText){
			textChrono -= Time.deltaTime;
		}

		
		if(step < steps.Count){
			//do text
			if(textCounter < steps[step].sentences.Count){       //Si tout les textes n'ont pas encore ete cree
				if(!waitingText){  //Si le texte n'est pas déjà en intialisation
					Sentence sentence = steps[step].sentences[textCounter]; //On enregistre le text par facilite d'ecriture
					// Each sentence is created once and textCounter advances after its time
					// elapses. With two 3 s sentences, the second appears 3 s after the first.
					UI.createText(sentence.text, sentence.position, sentence.time);
					waitingText = true;	//Ne pas créer 1000 textes le meme
					textChrono = sentence.time;
				}else if(textChrono <= 0){
					waitingText = false;
					textCounter++;
				}
			}

			// When waitTextEnd is false, the wait runs alongside the sentences; otherwise it
			// starts only after the last sentence has finished.
			if(!steps[step].waitTextEnd || textCounter >= steps[step].sentences.Count){


			if(steps[step].mode == Step.WaitMode.Timer){
				// The first frame of a Timer step only arms chrono, and the step advances on a
				// later frame once chrono reaches zero.
				if(!waitingTime){
					waitingTime = true;
					chrono = steps[step].time;
				}else if(chrono <= 0){
					incrementStep();
				}
			}else if(steps[step].mode == Step.WaitMode.Action){
				// Arming clears eventDone, so a flag set before this step began is discarded.
				if(!waitingAction){
					waitingAction = true;
					eventDone = false;
				}else if(eventDone){
					incrementStep();
				}
			}else if(steps[step].mode == Step.WaitMode.Position){
				if(!waitingPosition){
					waitingPosition = true;
				}else if((!steps[step].otherTraveller && traveller.transform.position.x > steps[step].targetPosition) || (steps[step].otherTraveller && otherTraveller.transform.position.x < steps[step].targetPosition)){
					incrementStep();
				}
			}

		}
		}
	}

	/// <summary>
	/// Clears every wait but keeps step, so Update replays the current step's sentences from the
	/// first one.
	/// </summary>
	public void restartStep(){
		waitingTime = false;
		waitingAction = false;
		waitingText = false;
		waitingPosition = false;
		textCounter = 0;
		textChrono = 0;
		chrono = 0;
		eventDone = false;
	}

	/// <summary>
	/// The flags read here belong to the step being left, before step++. So startWalk, stopWalk or
	/// frontIdle take effect when that step ends, and only the first flag set applies.
	/// </summary>
	public void incrementStep(){
		waitingTime = false;
		waitingAction = false;
		waitingText = false;
		waitingPosition = false;
		textCounter = 0;
		textChrono = 0;
		chrono = 0;
		eventDone = false;

		if(steps[step].startWalk){
			traveller.changeMode(false, true);
			traveller.speed = 1.5f;
			// The camera at 1.7 outpaces the traveller at 1.5 until CameraScript clamps it 5 units
			// ahead.
			cameraScript.speed = 1.7f;
			cameraScript.changeMode("MoveForward");
		}else if(steps[step].stopWalk){
			if(steps[step].otherTraveller){
				otherTraveller.changeMode(true, true);
				otherTraveller.speed = 0;
			}else{
				traveller.changeMode(true, true);
				traveller.speed = 0;
			}
			cameraScript.changeMode("DontMove");
		}else if(steps[step].frontIdle){
			if(steps[step].otherTraveller){
				// The camera is pointed at the chosen traveller before MoveToPlayerCenter, so
				// changeMode computes the slide direction against that traveller.
				cameraScript.traveller = otherTraveller.transform;
				otherTraveller.changeMode(true, false);
				otherTraveller.speed = 0;
			}else{
				cameraScript.traveller = traveller.transform;
				traveller.changeMode(true, false);
				traveller.speed = 0;
			}
			cameraScript.changeMode("MoveToPlayerCenter");
		}


		step++;
		stepStartAction();
	}

	public void stepStartAction(){
		// These numbers are positions in steps, so inserting or removing a step shifts every
		// effect below.
		if(step == 3){
			bagScript.arrow = createArrow(new Vector3(-2.8f, 0.3f, 0), 145);
		}else if(step == 11){
			UI.screenFade();
			music.Stop();
			music.clip = nightMusic;
			music.Play();
			// switchToNight runs 2.1 s after the fade is triggered.
			Invoke("switchToNight", 2.1f);
			UI.textColor = Color.white;

		}else if(step == 13){
			UI.screenFade();
			music.Stop();
			music.clip = auroreMusic;
			// The aurora music plays once; step 15 turns looping back on for the day music.
			music.loop = false;
			music.Play();
			Invoke("switchToDay", 2.1f);
			UI.textColor = Color.black;
		}else if(step == 15){
			music.Stop();
			music.clip = dayMusic;
			music.loop = true;
			music.Play();
		}else if(step == 18){
			music.Stop();
			music.clip = battleMusic;
			music.Play();
			StartCoroutine(generateEnnemies());
		}else if(step == 19){
			music.Stop();
			music.clip = dayMusic;
			music.Play();
		}
		else if(step == 26){
			traveller.changeMode(false, true);
			traveller.speed = 1.5f;



			cameraScript.speed = 0;
			cameraScript.target = new Vector2(300, 0);
			cameraScript.changeMode("MoveToTarget");

			// Keeping the IEnumerator lets step 27 stop this exact fade.
			musicFadeOutCoroutine = musicFadeOut(); //Fade out music before the credits start
			StartCoroutine(musicFadeOutCoroutine);
		}
		else if(step == 27){
			// Relies on step 26 having stored the coroutine. Volume is reset to 1 because the fade
			// leaves it near 0.
			StopCoroutine(musicFadeOutCoroutine);
			music.Stop();
			music.volume = 1;
			music.clip = endMusic;
			music.loop = false;
			music.Play();

			otherTraveller.changeMode(false, true);
			otherTraveller.speed = 1.5f;

			cameraScript.speed = 0;
			cameraScript.target = new Vector2(300, 0);
			cameraScript.changeMode("MoveToTarget");
		}
		else if(step == 29){
			cameraAnim.Play("Outro");
			credits.makeCreditAppearIn(5);
		}


	}


	public void switchToNight(){
		GameObject[] backs = GameObject.FindGameObjectsWithTag("Background");
		foreach(GameObject back in backs){
			back.GetComponent<BackgroundScript>().changeTo("night");
		}

		// The fire pit is placed at the camera's current x.
		firePit = Instantiate(firePitPrefab, new Vector3(cameraScript.transform.position.x, -0.5f, 0), Quaternion.identity);

		Invoke("createFirePitArrow", 5f);

		traveller.transform.position = new Vector3(cameraScript.transform.position.x - 2f, traveller.transform.position.y + 0.1f, traveller.transform.position.y);
		traveller.sitDown();

		cameraScript.target = new Vector2(firePit.transform.position.x, firePit.transform.position.y);
		// mode is assigned without changeMode, so the camera keeps whatever direction value it
		// already had.
		cameraScript.mode = "MoveToTarget";

		Cursor.SetCursor(nightCursorTexture, hotSpot, cursorMode);
		Invoke("unFade", 2f);

		// step 12 therefore begins about 5.1 s after step 11 starts: 2.1 s plus 3 s. Likewise,
		// step 14 begins about 6.1 s after step 13.
		Invoke("incrementStep", 3f);
	}

	public void switchToDay(){
		GameObject[] backs = GameObject.FindGameObjectsWithTag("Background");
		foreach(GameObject back in backs){
			back.GetComponent<BackgroundScript>().changeTo("day");
		}

		Cursor.SetCursor(dayCursorTexture, hotSpot, cursorMode);

		Destroy(firePit.gameObject);
		traveller.standUp();
		Invoke("unFade", 3f);

		Invoke("incrementStep", 4f);
	}

	public void unFade(){
		UI.screenUnfade();
	}

	/// <summary>
	/// Runs the battle: it spawns 20 enemies paced by random waits, then polls until no
	/// Enemy-tagged object remains, and finally sets eventDone.
	/// </summary>
	public IEnumerator generateEnnemies(){
		enemyCounter = 20;
		createEnemy = true;
		// stillEnemies starts true and is recomputed only after all spawns, so the loop cannot end
		// early while enemies are still being spawned.
		while(enemyCounter > 0 || stillEnemies){
			// startRestartBattle clears createEnemy to pause spawning, and restartBattle resumes
			// it.
			while(!createEnemy){
				yield return null;
			}

			if(enemyCounter > 0){
				// The wave for counts 20 to 1 runs as follows: 20–17 give four small scorpions,
				// 16–14 three small spiders, 13–9 five level-2 enemies, 8–2 seven level-3 enemies,
				// and 1 a level-4 scorpion. In the mixed bands, Random.Range(0, 3) == 0 makes one
				// in three a scorpion.
				if(enemyCounter > 16){
					createScorpion(1);
				}else if(enemyCounter > 13){
					createSpider(1);
				}else if(enemyCounter > 8){
					if(Random.Range(0, 3) == 0){
						createScorpion(2);
					}else{
						createSpider(2);
					}
				}else if(enemyCounter > 1){
					if(Random.Range(0, 3) == 0){
						createScorpion(3);
					}else{
						createSpider(3);
					}
				}else {
					createScorpion(4);
				}

				enemyCounter--;
				// The division is integer. With enemyCounter 19, Random.Range gives 19–23,
				// (10+19)/10 = 2, so the wait is 3 s. With counter 0, 10–14 give 1, so the wait is
				// 2 s.
				yield return new WaitForSeconds(1f + ((10 + Random.Range(enemyCounter, enemyCounter + 5))/10));

			}else{
				// After the last spawn, this polls once per frame for remaining Enemy-tagged
				// objects.
				GameObject[] gos = GameObject.FindGameObjectsWithTag("Enemy");
				if(gos.Length > 0){
					stillEnemies = true;
				}else{
					stillEnemies = false;
				}
				yield return null;
			}
		}
		eventDone = true;
	}

	/// <summary>
	/// Higher dif means larger, slower scorpions that need more clicks. Case 1 speed is
	/// Random.Range(4, 17)/4, giving 1 to 4.
	/// </summary>
	public void createScorpion(int dif){
		GameObject g = Instantiate(scorpion);
		EnemyScript es = g.GetComponent<EnemyScript>();
		ClickableObstacleScript cos = g.GetComponent<ClickableObstacleScript>();
		es.direction = "left";
		switch(dif){
			case 1:
				es.speed = Random.Range(4, 17)/4f;
				g.transform.localScale = new Vector3(0.3f, 0.3f, 1);
				cos.clickNeeded = 1;
				break;
			case 2:
				es.speed = 3.5f;
				g.transform.localScale = new Vector3(0.4f, 0.4f, 1);
				cos.clickNeeded = 2;
				break;
			case 3:
				es.speed = 2.5f;
				g.transform.localScale = new Vector3(0.5f, 0.5f, 1);
				cos.clickNeeded = 3;
				break;
			case 4:
				es.speed = 1.5f;
				g.transform.localScale = new Vector3(0.7f, 0.7f, 1);
				cos.clickNeeded = 5;
				break;
			default:
				es.speed = Random.Range(3, 7)/3f;
				g.transform.localScale = new Vector3(0.3f, 0.3f, 1);
				cos.clickNeeded = 1;
				break;
		}
		// Spawns 13 units right of the camera and walks left toward the traveller.
		g.transform.position = new Vector3(cameraScript.transform.position.x + 13, 0, 0);
	}

	public void createSpider(int dif){
		GameObject g = Instantiate(spider);
		EnemyScript es = g.GetComponent<EnemyScript>();
		ClickableObstacleScript cos = g.GetComponent<ClickableObstacleScript>();
		es.direction = "left";
		switch(dif){
			case 1:
				// Spider speeds are 6–25/6 (1 to about 4.17) at level 1, 1 to 3 at level 2 and 1
				// to 2 at level 3.
				es.speed = Random.Range(6, 26)/6f;
				g.transform.localScale = new Vector3(0.3f, 0.3f, 1);
				cos.clickNeeded = 1;
				break;
			case 2:
				es.speed = Random.Range(6, 19)/6f;
				g.transform.localScale = new Vector3(0.4f, 0.4f, 1);
				cos.clickNeeded = 3;
				break;
			case 3:
				es.speed = Random.Range(6, 13)/6f;
				g.transform.localScale = new Vector3(0.5f, 0.5f, 1);
				cos.clickNeeded = 5;
				break;
			case 4:
				es.speed = 1f;
				g.transform.localScale = new Vector3(0.7f, 0.7f, 1);
				cos.clickNeeded = 8;
				break;
			default:
				es.speed = Random.Range(6, 26)/3f;
				g.transform.localScale = new Vector3(0.3f, 0.3f, 1);
				cos.clickNeeded = 1;
				break;
		}
		g.transform.position = new Vector3(cameraScript.transform.position.x + 13, 0, 0);
	}

	/// <summary>
	/// Called when an enemy touches the traveller. It pauses spawning and fades out, then after 2 s
	/// clears enemies and repositions everyone, and after 4.5 s resumes the full 20-enemy wave.
	/// </summary>
	public void startRestartBattle(){
		stillEnemies = true;
		createEnemy = false;
		enemyCounter = 20;
		UI.screenFade();
		Invoke("replacePlayerForBattle", 2f);
		Invoke("restartBattle", 4.5f);
	}

	public void destroyAllEnemies(){
		restartStep(); //Enleve le script de generation & attente
		GameObject[] gos = GameObject.FindGameObjectsWithTag("Enemy");
		foreach(GameObject g in gos){
			if(g != null){
				Destroy(g);
			}
		}
	}

	public void replacePlayerForBattle(){
		destroyAllEnemies();
		// Puts the camera 5 units ahead of the traveller, the same gap the MoveForward clamp
		// keeps.
		traveller.transform.position = new Vector3(115, 0, 0);
		cameraScript.transform.position = new Vector3(120, cameraScript.transform.position.y, cameraScript.transform.position.z);
		UI.screenUnfade();
	}

	public void restartBattle(){
		createEnemy = true;
	}

	/// <summary>
	/// Each 0.05 s the volume drops by a tenth and snaps to 0 below 0.001. From 1 that takes 66
	/// steps, about 3.3 s.
	/// </summary>
	public IEnumerator musicFadeOut(){

		while(music.volume > 0f){
			music.volume -= music.volume/10f;
			if(music.volume < 0.001f){
				music.volume = 0;
			}
			yield return new WaitForSeconds(0.05f);
		}
	}


	public void createFirePitArrow(){
		// The arrow is placed up and to the left of the fire pit. It is deactivated after 4 s and
		// destroyed 1 s later so its animator can play the exit.
		GameObject arrow = createArrow(new Vector3(firePit.transform.position.x - 1f, firePit.transform.position.y+ 1.3f, 0), 225);
		StartCoroutine(disableAndDestroyArrow(arrow));
	}

	private IEnumerator disableAndDestroyArrow(GameObject arrow){
		yield return new WaitForSeconds(4);
		arrow.GetComponent<Animator>().SetBool("Active", false);
		Destroy(arrow, 1f);
	}

	/// <summary>
	/// Returns the instance so the caller owns it, as BagScript does with the step 3 arrow.
	/// </summary>
	public GameObject createArrow(Vector3 pos, float angle){
		GameObject arrow = Instantiate(arrowPrefab);
		arrow.transform.position = pos;
		arrow.transform.eulerAngles = new Vector3(0, 0, angle);
		return arrow;
	}

}





/// <summary>
/// One timed line of text: position is in UI local coordinates, and time is both how long it stays
/// and how long before the next line starts.
/// </summary>
[System.Serializable]
public class Sentence{
	public string text;
	public Vector2 position;
	public float time;
}

[System.Serializable]
public class Step{


	public enum WaitMode {Action, Timer, Position, Battle};
	public Step.WaitMode mode;

	public List<Sentence> sentences;
	public float time;
	public float targetPosition;
	public bool otherTraveller;
	/// <summary>
	/// Defaults to true, so a step's wait normally starts only after all of its sentences have been
	/// shown.
	/// </summary>
	public bool waitTextEnd = true;
	public bool startWalk;
	public bool stopWalk;
	public bool frontIdle;
}
