/*
 * Builds a parameter file name from a numeric id by putting its zero-padded text between a fixed
 * prefix and a fixed extension.
 */
using UnityEngine;

public static class kGameParamsXML
{
    const string SZ_FileNameBase = "IHTJ_";
    const string SZ_FileNameExt = ".uml";

    public static string szFileName(int i_Id)
    {
        // Pads to at least two digits, so 3 gives "03" while 123 stays "123".
        string szNName = i_Id.ToString("00");

        string szFile = SZ_FileNameBase + szNName + SZ_FileNameExt;

        return szFile;
    }
 //----------------------------------------------------------------------------  #External Calls

    public static void vShowGmParams(int i_Id)
    {
    }
    public static void vGameParsSave()
    {
    }
}
