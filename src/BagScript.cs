/*
 * Runs a two-click bag interaction that only responds during scenario step 3. The first click
 * opens the bag and moves the guide arrow after 1 s. The second click finishes it, sets eventDone,
 * and removes the arrow and the bag.
 */
using UnityEngine;

public class BagScript : MonoBehaviour {

	public GameScript gameScript;
	public Animator anim;
	/// <summary>
	/// Local progress goes 0, 1, 2. Once it reaches 2, further clicks match neither branch and do
	/// nothing.
	/// </summary>
	private int step;
	public GameObject arrow;

	void OnMouseDown() {
		if(gameScript.step == 3){
			if(step == 0){
				anim.SetInteger("step", 1);
				arrow.GetComponent<Animator>().SetBool("Active", false);
				step = 1;
				Invoke("moveArrowToStep2", 1f);
			}else if(step == 1){
				anim.SetInteger("step", 2);
				step = 2;
				gameScript.eventDone = true;
				arrow.GetComponent<Animator>().SetBool("Active", false);
				Destroy(arrow, 1f);
				Destroy(gameObject, 3f);
			}
		}
		
	}

	void moveArrowToStep2(){
		arrow.transform.position = new Vector3(-3.9f, 4.2f, 0);
		arrow.transform.eulerAngles = new Vector3(0, 0, 215);
		arrow.GetComponent<Animator>().SetBool("Active", true);
	}	
}
