/*
 * Moves the camera each physics step in one of three string modes. These are a constant rightward
 * velocity capped 5 units ahead of the traveller, an easing slide toward the traveller or a target
 * x, and standing still. changeMode picks the slide direction once, and the slide ends by setting
 * direction to "null".
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {

	public Transform traveller;
	public string mode = "MoveForward";
	public float speed = 1f;
	public Vector2 target;
	public string direction = "right";

	void Update () {
	}
	
	void FixedUpdate(){

		if(mode == "MoveForward"){
			GetComponent<Rigidbody2D>().velocity = new Vector2(speed, 0);

			// Keeps the traveller in view: if the camera gets more than 5 units ahead of the
			// traveller, it snaps back to exactly 5 ahead.
			if(transform.position.x > traveller.position.x + 5f){
				transform.position = new Vector3(traveller.position.x + 5f, transform.position.y, transform.position.z);
			}
		}else if(mode == "MoveToPlayerCenter" || mode == "MoveToTarget"){
			GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
			Vector3 t;
			if(mode == "MoveToPlayerCenter"){
				t = traveller.position;
			}else{
				t = target;
			}

			// Each step is 1/50 of the remaining distance, with a floor of 0.05. At 10 units away
			// the step is 0.2; at 2 units away it would be 0.04, so it is raised to 0.05.
			float spe = Mathf.Abs(transform.position.x - t.x) / 50f;
			if(spe < 0.05f){
				spe = 0.05f;
			}

			if(direction == "left"){
				transform.position = new Vector3(transform.position.x - spe, transform.position.y, transform.position.z);
				// An overshoot snaps onto the target. "null" matches neither branch, so movement
				// stops until changeMode sets a direction again.
				if(transform.position.x < t.x){
					transform.position =  new Vector3(t.x, transform.position.y, transform.position.z);
					direction = "null";
				}
			}else if(direction == "right"){
				transform.position = new Vector3(transform.position.x + spe, transform.position.y, transform.position.z);
				if(transform.position.x > t.x){
					transform.position =  new Vector3(t.x, transform.position.y, transform.position.z);
					direction = "null";
				}
			}
		}else if((mode == "DontMove")){
			GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
		}
	}

	public void changeMode(string mod){
		mode = mod;
		if(mod == "MoveToPlayerCenter"){
			if(transform.position.x > traveller.position.x){
				direction = "left";
			}else{
				direction = "right";
			}
		}else if(mod == "MoveToTarget"){
			if(transform.position.x > target.x){
				direction = "left";
			}else{
				direction = "right";
			}
		}
	}
}
