/*
 * Stand-in for the power-up kit's PowerUpManager: prints each power-up the player picks up.
 */
public class PowerUpManager
{
	public void Add (CustomizablePowerUp powerUp)
	{
		UnityEngine.Debug.Log("PowerUpManager: picked up " + powerUp.name);
	}
}
