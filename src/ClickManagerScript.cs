using UnityEngine;

public class ClickManagerScript : MonoBehaviour {

	public int step; //Etape du script dans laquel cette action intervient
	public GameScript gameScript; //GameManager
	/// <summary>
	/// The click manager fires at zero; extra clicks push it below zero and it never fires.
	/// </summary>
	public int stepLeft = 3; //Non de nettoyage restant

	public void doStep(){ //Passer a l'action suivante (nettoyage reste)
		stepLeft--;
	}
	
	void Update () {
		// Releases the scenario only when this step is current and that step has started waiting
		// for an action.
		if(step == gameScript.step){ //Si le scenario est au niveau de ce nettoyage
			if(stepLeft == 0 && gameScript.waitingAction){ //Si nettoyage fini
				gameScript.eventDone = true; //Debloquer le scenario
			}
		}
	}
}
