/*
 * Every frame, in edit mode too, sets the particle start size to the length of the world scale
 * vector, so a scale of (1,1,1) gives about 1.73.
 */
using UnityEngine;

[ExecuteInEditMode]
// particle systems can only be scaled uniformly, even if using a nonUniform scaling mode
// to counteract this we scale the overall scale of the particle system by changing start size
public class ScaleParticles : MonoBehaviour
{		
	void Update ()
	{
		GetComponent<ParticleSystem>().startSize = transform.lossyScale.magnitude;
	}
}
