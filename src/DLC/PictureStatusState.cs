namespace DLC
{
	/// <summary>
	/// The player's progress on one picture in one game mode; UNDEFINED when never played.
	/// </summary>
	public enum PictureStatusState
	{
		UNDEFINED,
		STARTED,
		COMPLETED
	}
}
