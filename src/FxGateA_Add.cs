/*
 * Each frame after the update, reads the legacy emitter's particles, drifts each by time-based
 * sines plus position-based cosine wobble, tints it red, then writes the array back.
 */
using UnityEngine;

[System.Serializable]
public class FxGateA_Add : MonoBehaviour {

	public void LateUpdate () {
		Particle[] particles = particleEmitter.particles;
		
		for(int i = 0; i < particles.Length; i++) {	
			float d = Mathf.Sin(Time.time*1.5f) * Time.deltaTime;
			float e = Mathf.Sin(Time.time*2) * Time.deltaTime;
			float f = Mathf.Sin(Time.time*2.5f) * Time.deltaTime;
	
			particles[i].position += new Vector3(d + Mathf.Cos(particles[i].position.x*5)/150, e + Mathf.Cos(particles[i].position.z*5)/100, f + Mathf.Cos(particles[i].position.y*5)/100);
			particles[i].color = Color.red;
		}
		
		particleEmitter.particles = particles;
	}
}
