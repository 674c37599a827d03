// Fills a gap for its callers (CustomItem in SaveZExample and scpLevelControler_Example): currencies of an item's prices.
namespace DORTAVIA
{
    public enum MoneyType
    {
        USD = 0,
        CNY,
        COIN
    }
}
