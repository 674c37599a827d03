// Replacement for the EasyMobile plugin (EasyMobile): the scripts import the namespace and call nothing in it; a plain stand-in.
namespace EasyMobile
{
	// Game services: the player is never signed in.
	public static class GameServices
	{
		public static bool IsInitialized() { return false; }
	}
}
