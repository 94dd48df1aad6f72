/*
 * Counts clicks on an obstacle or enemy and reports each counted click to an optional
 * ClickManagerScript. When clickNeeded is reached it spawns dust, optionally plays a sound, hides
 * itself and is destroyed 4 s later.
 */
using UnityEngine;

public class ClickableObstacleScript : MonoBehaviour {

	public ClickManagerScript clickManager;
	public int clickNeeded = 1;

	public int clickDone;
	public bool makeSound;
	public AudioSource audioSource;
	public AudioClip sound;
	public GameObject dustParticles;

	public void OnMouseDown () {
		if(clickDone < clickNeeded){
			if(clickManager != null){
				clickManager.doStep();
			}

			clickDone++;
			if(clickDone >= clickNeeded){
				createDust();
				if(makeSound){
					audioSource.Play();
				}
				GetComponent<SpriteRenderer>().enabled = false;
				// Turning off the collider stops it taking part in physics or clicks while it
				// waits out the 4 s before destruction.
				GetComponent<BoxCollider2D>().enabled = false;
				
				Destroy(gameObject, 4f);
			}
		}

	}

	public void createDust(){
		GameObject dust = Instantiate(dustParticles);
		// Dust sits 1 unit below and 1 unit nearer in z, emits 30 particles and is removed after 2
		// s.
		dust.transform.position = new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z - 1f);
		dust.GetComponent<ParticleSystem>().Emit(30);
		Destroy(dust, 2f);
	}
}
