/*
 * Moves a pooled car each frame by its local-axis velocity, turned into world space and scaled by
 * frame time, except while paused, and returns it to the "PROPS" pool on any trigger hit.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CarLocomotion : MonoBehaviour {
	[SerializeField] private Vector3 carVelocity;
	
	void Update () {
		if(GameplayManager.Instance != null && GameplayManager.Instance.CurrentState != GameplayManager.GameState.Pause) {
			rigidbody.MovePosition(transform.position + transform.TransformDirection(carVelocity)*Time.deltaTime);
		}
	}
	
	void OnTriggerEnter(Collider other) {
		ObjectInstanceManager.Instance.StoreObject("PROPS", gameObject);
	}
	
	void OnEnable() {
		if(!audio.enabled) {
			audio.enabled = true;
		}
	}
}
