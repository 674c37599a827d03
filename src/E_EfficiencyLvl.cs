// Fills a gap for its callers (kGmParamsCtrlr, kPlayerCtrlr, scpShowLevel): efficiency level; level indices 0..kVars.N_EfLevels-1 are cast onto it.
public enum E_EfficiencyLvl
{
    eLow = 0
}
