/*
 * Demo whose public methods add an item, save, add 10 to every count, or reload kLevelControler's
 * shared list, then show the counts in a Text separated by " | ".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class scpDemo : MonoBehaviour
{
    [SerializeField]    private List<kLevelItem> glkItems;

    [SerializeField]    private Text guitxValue;

    void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    public void vStart()
    {
        kLevelControler.vAddItem();
        // glkItems is the same list object, so vChange edits it in place and vSave stores those
        // edits.
        glkItems = kLevelControler.plkLevel;
        vShow();
    }

    public void vSave()
    {
        kLevelControler.vSaveItems();
    }

    public void vChange()
    {
        foreach (kLevelItem item in glkItems)
            item.iCount += 10;
        vShow();
    }

    public void vRead()
    {
        kLevelControler.vLoadItems();
        // Reassigned because loading creates a new list.
        glkItems = kLevelControler.plkLevel;
        vShow();
    }

    void vShow()
    {
        guitxValue.text = string.Empty;
        foreach (kLevelItem item in glkItems)
        {
            guitxValue.text += item.iCount + " | ";
        }
    }
}
