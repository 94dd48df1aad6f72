/*
 * Spawns timed text under this UI object in the current textColor, and fades a black screen in or
 * out through its animator.
 */
using UnityEngine;

public class UIScript : MonoBehaviour {

	public GameObject basicText;
	public Animator blackScreen;
	public Color textColor = Color.black;

	public void createText(string text, Vector2 position, float time){
		GameObject bt = Instantiate(basicText);
		bt.transform.SetParent(transform);
		// The position is local to this UI object, as each Sentence supplies it.
		bt.GetComponent<RectTransform>().localPosition = position;
		bt.GetComponent<BasicTextScript>().setText(text);
		bt.GetComponent<BasicTextScript>().setColor(textColor);
		bt.GetComponent<BasicTextScript>().dieIn(time);
	}

	public void screenFade(){
		blackScreen.SetBool("Active",true);
	}

	public void screenUnfade(){
		blackScreen.SetBool("Active", false);
	}
}
