// Fills a gap for its callers (kLevelItem, kLevelControler): currencies of a level item's prices.
public enum E_Money
{
    eUSD = 0,
    eCNY,
    eCOIN
}
