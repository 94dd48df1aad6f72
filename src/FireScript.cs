/*
 * Runs a fire whose flame and light shrink as lifeTime runs down, scaled by lifeTime/20, so 25
 * gives 1.25. Each click adds 3 s, capped at 35, and clicks count at most once per second.
 */
using UnityEngine;

public class FireScript : MonoBehaviour {

	public Transform flamme;
	public Transform light;
	public float lifeTime = 25f;
	public float clickTime;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		if(clickTime > 0){
			clickTime -= Time.deltaTime;
		}

		lifeTime -= Time.deltaTime;
		if(lifeTime < 0){
			lifeTime = 0;
		}

		flamme.localScale = new Vector3(lifeTime / 20f, lifeTime / 20f, 1);
		light.localScale = new Vector3(lifeTime / 20f, lifeTime / 20f, 1);
	}

	void OnMouseDown(){
		if(clickTime <= 0){
			lifeTime += 3;
			if(lifeTime > 35){
				lifeTime = 35;
			}
			clickTime = 1;
		}
	}
}
