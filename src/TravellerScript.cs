using UnityEngine;

public class TravellerScript : MonoBehaviour {

	public string direction = "right";
	public bool walk;
	public bool idle = true;
	public float speed = 2f;
	public Animator anim;
	public string mode = "Idling";
	public GameScript gameScript;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void FixedUpdate(){
		Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
		if(!idle){
			if(walk){
				rigidbody.velocity = new Vector2(direction == "right" ? speed : -speed, rigidbody.velocity.y);
			}
		}else{
			rigidbody.velocity = new Vector2(0, rigidbody.velocity.y);
		}
	}

	/// <summary>
	/// Sets both animator flags together so they match the physics state; idle stops the traveller.
	/// </summary>
	public void changeMode(bool idl, bool wal){
		idle = idl;
		walk = wal;
		anim.SetBool("Idle", idl);
		anim.SetBool("Walk", wal);
	}

	public void sitDown(){
		anim.SetBool("Sit", true);
	}

	public void standUp(){
		anim.SetBool("Sit", false);
		anim.SetBool("Idle", true);
		anim.SetBool("Walk", false);
		// Lifts the traveller by 0.5 when standing up from the seated pose.
		transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z);
	}

	void OnCollisionEnter2D(Collision2D coll){
		// Any enemy that reaches the traveller ends the attempt and restarts the battle.
		if(coll.gameObject.tag == "Enemy"){
			GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
			Destroy(coll.gameObject);
			gameScript.startRestartBattle();
		}
	}
}
