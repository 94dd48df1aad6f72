using UnityEngine;

public class BackgroundScript : MonoBehaviour {

	public Sprite daySprite;
	public Sprite nightSprite;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Only "day" and "night" change the sprite; any other string leaves the current sprite in
	/// place.
	/// </summary>
	public void changeTo(string phase){

		if(phase == "day"){
			GetComponent<SpriteRenderer>().sprite = daySprite;
		}else if(phase == "night"){
			GetComponent<SpriteRenderer>().sprite = nightSprite;
		}

	}
}
