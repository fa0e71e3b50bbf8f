namespace DLC
{
	/// <summary>
	/// What a store section lists: picture sets (BUNDLE) or store banners (BANNER).
	/// </summary>
	public enum StoreSectionContentType
	{
		BUNDLE,
		BANNER
	}
}
