/*
 * Sets this layer's x to the camera's x times parallax, so a parallax of 0.5 moves the layer half
 * as far as the camera.
 */
using UnityEngine;

public class PlanParallax : MonoBehaviour {

	public float parallax;
	public Transform cameraTransform;

	void Start () {
		
	}

	void Update () {
		transform.position = new Vector3(cameraTransform.position.x * parallax, transform.position.y, transform.position.z);
	}
}
