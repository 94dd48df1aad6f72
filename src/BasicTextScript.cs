/*
 * Shows on-screen text when Start runs, counts down deathIn each frame, then fades the text and
 * destroys it 1 s later. Calling dieIn restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicTextScript : MonoBehaviour {

	public Animator textAnim;
	public Text text;
	public bool dead;
	public float deathIn = 5;

	// Use this for initialization
	void Start () {
		textAnim.SetBool("Active", true);
	}
	
	// Update is called once per frame
	void Update () {
		if(!dead){
			deathIn -= Time.deltaTime;
			if(deathIn <= 0){
				dieSoon();
			}
		}
	}

	public void setText(string str){
		text.text = str;
	}

	public void setColor(Color col){
		text.color = col;
	}

	/// <summary>
	/// UIScript calls this right after instantiating, so the default of 5 s is replaced before the
	/// first Update.
	/// </summary>
	public void dieIn(float time){
		dead = false;
		deathIn = time;
	}

	public void dieSoon(){
		dead = true;
		textAnim.SetBool("Active",false);
		Destroy(gameObject, 1);
	}
}
