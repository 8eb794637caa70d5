/*
 * Destroys its own GameObject once the attached particle system has stopped.
 */
using UnityEngine;

public class FXAutoDestroy : MonoBehaviour {

	private ParticleSystem ps;

	void Awake()
	{
		ps = GetComponent<ParticleSystem>();
	}
	
	void Update () {
		if(!ps.IsAlive()){
			Destroy(gameObject);
		}
	}
}
