/*
 * Stand-in for the power-up kit's PowerUpManager: keeps the power-ups the player has picked up,
 * in the order added, and prints each.
 */
using System.Collections.Generic;

public class PowerUpManager
{
	readonly List<CustomizablePowerUp> powerUps = new List<CustomizablePowerUp>();

	public void Add (CustomizablePowerUp powerUp)
	{
		powerUps.Add(powerUp);
		UnityEngine.Debug.Log("PowerUpManager: picked up " + powerUp.name);
	}
}
