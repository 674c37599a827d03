// Fills a gap for its callers (kPlayer, kPlayerCtrlr and the race scripts): one level's record, a value type edited in place in kPlayer.axRacers.
[System.Serializable]
public struct X_Racer
{
    public bool bSupered;
    public int iFinish;
    public int iNoFinish;
    public int iCoins;
    public int iStEvs;
    public int iTimeLast_s;
    public int iDistance_m;
    public float fFuel_l;
}
