namespace DLC
{
	/// <summary>
	/// Where a picture set's archive stands on this device. A catalogue pack starts
	/// NOT_DOWNLOADED and moves through DOWNLOADING, NOT_UNPACKED and UNPACKING to AVAILABLE;
	/// OBSOLETE marks a pack outside its date frame.
	/// </summary>
	public enum PictureSetStatus
	{
		NOT_DOWNLOADED,
		NOT_PAID,
		DOWNLOADING,
		NOT_UNPACKED,
		UNPACKING,
		AVAILABLE,
		OBSOLETE
	}
}
