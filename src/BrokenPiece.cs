/*
 * Retires a debris piece. After 3 to 7 seconds its Rigidbody is removed so physics stops moving
 * it. For its final second it blinks every 0.1 seconds, then it is deactivated.
 */
using UnityEngine;

public class BrokenPiece : MonoBehaviour {
	public float flickerCounter = 0; 
	
	private float counter = 3.0f;
	protected bool flickerOn = true;
	
	void Start() {
		counter = 3.0f + Random.value*4f;
	}
	
	void Update() {
		if(counter > 1) {
			counter-=Time.deltaTime;
			if(counter<= 1) {
				counter = 1;
				Destroy(rigidbody);
			}
					
		} else {
			counter-=Time.deltaTime;
			if(counter <0) {
				gameObject.active = false;
			} else {
				flickerCounter+=Time.deltaTime;
				if(flickerCounter > 0.1f) {
					flickerCounter -=0.1f;
					flickerOn = !flickerOn;
					if(flickerOn) {
						renderer.enabled = true;
					} else {
						renderer.enabled = false;
					}
				}
			}
		}
	}
	
}
