// Fills a gap for its callers (CustomItem in SaveZExample and scpLevelControler_Example): an item's category.
namespace DORTAVIA
{
    public enum CustomItemState
    {
        Best = 0,
        Better
    }
}
