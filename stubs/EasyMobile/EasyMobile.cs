// Replacement for the EasyMobile plugin (EasyMobile): the scripts import the namespace and call nothing in it; a plain stand-in.
namespace EasyMobile
{
	// Game services: the scripts name none of its members; the type only gives the imported namespace a place.
	public static class GameServices { }
}
