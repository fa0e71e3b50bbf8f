// Stand-in for SmartLocalization's SmartCultureInfo: a language that the game can be shown in.
namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
		public string nativeName;

		public SmartCultureInfo (string languageCode, string nativeName)
		{
			this.languageCode = languageCode;
			this.nativeName = nativeName;
		}
	}
}
