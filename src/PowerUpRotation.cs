/*
 * Spins its object about its local Z axis every frame at rotationSpeed degrees per second, in the
 * negative direction when reverse is set. Both values can be changed at runtime through the
 * setters.
 */
using UnityEngine;

public class PowerUpRotation : MonoBehaviour
{
	// we'll make the pickUp rotate around
	public bool reverse = false;
	public float rotationSpeed = 99F;

	void Update ()
	{
		if(reverse)
		{
			transform.Rotate(new Vector3(0,0,-1) * Time.deltaTime * rotationSpeed);
		}
		else
		{
			transform.Rotate(new Vector3(0,0,1) * Time.deltaTime * rotationSpeed);
		}

	}

	public void SetRotationSpeed(float speed)
	{
		rotationSpeed = speed;
	}

	public void SetReverse(bool reverse)
	{
		this.reverse = reverse;
	}
}
