namespace DLC
{
	/// <summary>
	/// Kind of a picture set: a catalogue pack, or one of the sets the menu gathers from the
	/// player's started and completed puzzles.
	/// </summary>
	public enum PictureSetType
	{
		REGULAR,
		STARTED,
		COMPLETED
	}
}
