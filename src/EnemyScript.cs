/*
 * Walks an enemy left or right at a constant speed. A click knocks it up and to the right for 0.5
 * s, and during that time FixedUpdate leaves its velocity alone.
 */
using UnityEngine;

public class EnemyScript : MonoBehaviour {

	public Rigidbody2D rigidbody;
	public string direction = "left";
	public float speed = 5f;
	public bool knockback;

	// Use this for initialization
	void Start () {
		
	}

	void FixedUpdate(){
		if(!knockback){
			// Keeps the current vertical velocity so gravity still acts while walking.
			rigidbody.velocity = new Vector3(direction == "left" ? -speed : speed, rigidbody.velocity.y, 0);
		}
	}

	void OnMouseDown(){
		if(!knockback){
			knockback = true;
			rigidbody.velocity = new Vector3(2, 2, 0);
			Invoke("stopKnockback", 0.5f);
		}
	}

	void stopKnockback(){
		knockback = false;
	}

}
