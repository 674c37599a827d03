// Fills a gap for its callers (KUtilities): the store, social and support settings the scene sets, empty until then.
namespace calraNix
{
	public class scpAppInfo : Singleton<scpAppInfo>
	{
		public string SZ_APPSTORE_LINK = string.Empty;
		public string SZ_PLAYSTORE_LINK = string.Empty;
		public string SZ_APPSTORE_HOMEPAGE = string.Empty;
		public string SZ_PLAYSTORE_HOMEPAGE = string.Empty;
		public string SZ_FACEBOOK_LINK = string.Empty;
		public string SZ_TWITTER_LINK = string.Empty;
		public string SZ_SUPPORT_EMAIL = string.Empty;
		public string SZ_APP_NAME = string.Empty;
	}
}
