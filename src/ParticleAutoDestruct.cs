using UnityEngine;

public class ParticleAutoDestruct : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(particleSystem != null)
		{
			// Removes the whole object once the particle system has nothing left alive.
			if(!particleSystem.IsAlive())
			{
				GameObject.Destroy(this.gameObject);
			}
		}
	}
}
