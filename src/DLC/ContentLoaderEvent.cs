namespace DLC
{
	/// <summary>
	/// Tells a store item that the archive of the picture set with this alias reached a status.
	/// </summary>
	public class ContentLoaderEvent
	{
		public string Alias;
		public PictureSetStatus Status;
	}
}
