/*
 * Flickers a light in random bursts. After a quiet wait of 2 to 5.1 seconds (1 to 5 the first
 * time), each tick has even odds of one of two outcomes. One flicker step toggles the light
 * between off and a random fraction of its start brightness, then rechecks within 0.1 seconds. The
 * other restores full brightness and waits again.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {
	
	protected Light flickerLight;
	protected bool flickering;
	protected float flickerCounter;
	protected float startIntensity = 1.0f;
	
	void Start() {
		flickerCounter = -1.0f - Random.value*4.0f;
		flickerLight = light;
		startIntensity = flickerLight.intensity;
	}
	
	void Update() {
		
		flickerCounter+= Time.deltaTime;
		if(flickerCounter > 0) {
			if(Random.value > 0.5f) {
				flickering = true;
				flickerCounter = -Random.value * 0.1f;
			} else {
				flickerCounter = -2.0f - Random.value*3.1f;
				flickering = false;
			}
			if(flickering) {
				if(flickerLight.intensity>0) {
					flickerLight.intensity = 0;
				} else {
					flickerLight.intensity = startIntensity * Random.value;
				}
			} else {
				flickerLight.intensity = startIntensity;
			}
		}
	}
}
