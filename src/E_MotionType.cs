// Fills a gap for its callers (kVars, kCarValues, scnDmpFctFllwr, the spawners, scpUIManager): how a car copies motion.
public enum E_MotionType
{
    eDamped = 0,
    eCar,
    eRigid,
    eTrain
}
