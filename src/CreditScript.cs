/*
 * Reveals five credit lines one after another by setting each line's animator Active flag.
 */
using UnityEngine;

public class CreditScript : MonoBehaviour {

	public Animator madeIn;
	public Animator codeBy;
	public Animator musicBy;
	public Animator artBy;
	public Animator thanksTo;

	/// <summary>
	/// value is the delay in seconds before the first line; the rest follow 2 s apart, so 5 gives
	/// 5, 7, 9, 11 and 13 s.
	/// </summary>
	public void makeCreditAppearIn(int value){
		Invoke("madeInAppear", value);
		Invoke("codeByAppear", value + 2);
		Invoke("musicByAppear", value + 4);
		Invoke("artByAppear", value + 6);
		Invoke("thanksToAppear", value + 8);
	}

	public void madeInAppear(){
		madeIn.SetBool("Active", true);
	}

	public void codeByAppear(){
		codeBy.SetBool("Active", true);
	}

	public void musicByAppear(){
		musicBy.SetBool("Active", true);
	}

	public void artByAppear(){
		artBy.SetBool("Active", true);
	}

	public void thanksToAppear(){
		thanksTo.SetBool("Active", true);
	}

}
