// Fills a gap for its callers (kLevelItem, kLevelControler): category of a stored level item.
public enum E_State
{
    eBest = 0
}
