/*
 * Plays one clip from a serialized array at a world position through AudioSource.PlayClipAtPoint,
 * choosing it by the E_Sounds value. A static accessor hands out the stored instance and logs when
 * none is set.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class scpSetSound : Singleton<scpSetSound>
{
    public enum E_Sounds
    {
        eNone,
        eCarChrash,
        eEnd
    };
    protected static scpSetSound gscCurrent;
    [SerializeField]
    private AudioClip[] gaxSounds;

    protected static scpSetSound pscCurrent
    {
        get
        {
            if (gscCurrent == null)
            {
                Debug.Log("scpSetSound no loaded!!!");
            }
            return gscCurrent;
        }
    }
    //---
    void Start()
    {
    }
    //---
    public void vSpeak(E_Sounds e_Sound, Vector3 v3_Pos)
    {
        // Clamps the enum value to the array range; with two clips, eEnd (value 2) plays index 1.
        int iNSound = Mathf.Clamp((int)e_Sound, 0, gaxSounds.Length - 1);
        AudioSource.PlayClipAtPoint(gaxSounds[iNSound], v3_Pos);
    }

}
