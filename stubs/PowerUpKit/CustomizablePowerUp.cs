/*
 * Stand-in for the power-up kit's CustomizablePowerUp: the component that describes a power-up
 * and the sound played when it is picked up.
 */
using UnityEngine;

public class CustomizablePowerUp : MonoBehaviour
{
	public AudioClip pickUpSound;
}
