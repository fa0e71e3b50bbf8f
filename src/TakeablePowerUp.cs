/*
 * Acts as the pickup trigger for the power-up on its parent. When a Player-tagged collider enters,
 * it registers the parent's CustomizablePowerUp with PowerUpManager, plays any pickup sound and
 * destroys the parent.
 */
using UnityEngine;

public class TakeablePowerUp : MonoBehaviour
{
	private CustomizablePowerUp customPowerUp;

	// Use this for initialization
	void Start ()
	{
		customPowerUp = transform.parent.gameObject.GetComponent<CustomizablePowerUp>();
	}

	void OnTriggerEnter(Collider collider )
	{
		if(collider.tag == "Player")
		{
			Singleton<PowerUpManager>.Instance.Add(customPowerUp);    
			if(customPowerUp.pickUpSound != null)
			{
				AudioSource.PlayClipAtPoint(customPowerUp.pickUpSound, transform.position);
			}
			Destroy(transform.parent.gameObject);
		}
	}
}
