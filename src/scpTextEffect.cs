/*
 * Types out every Text in gauitxTexts one character per step with an impact sound, holds the full
 * texts for a while, erases them one character per step, then destroys their GameObjects. Start
 * fetches the AudioSource and, two seconds later, vStart launches ieAutoDestroy, which drives all
 * texts in lockstep from a single character counter.
 */
using System.Collections.Generic;
using System.Linq;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;


public class scpTextEffect : MonoBehaviour 
{
	[SerializeField]
	private Text[] gauitxTexts;
	[Header("Audio")]
	[SerializeField]
	private AudioClip gxImpact;
	private AudioSource gscAudio;
	[SerializeField]
	private float gfDelayChar_s = 0.2f;
	[SerializeField]
	private float gfDelayText_s = 1f;

	private void Start ()
	{
		gscAudio = GetComponent<AudioSource>();
		
		Invoke("vStart", 2f);
	}

	private void vStart()
	{
		Timing.RunCoroutine(ieAutoDestroy(gfDelayChar_s, gfDelayText_s));
	}
	
	private IEnumerator<float> ieAutoDestroy(float f_DelayChar_s, float f_DelayText_s)
	{
		// Each text's content is saved and cleared, and the text hidden, before the reveal; each
		// text is switched back on at the first step.
		string[] aszTexts = new string[gauitxTexts.Length];
		int iLengthMax = int.MinValue;
		for(int i_Text = 0; i_Text < aszTexts.Length; i_Text++)
		{
			gauitxTexts[i_Text].gameObject.SetActive(false);
			aszTexts[i_Text] = gauitxTexts[i_Text].text;
			gauitxTexts[i_Text].text = string.Empty;
			
			// The reveal runs for as many steps as the longest text has characters. For "HI" and
			// "HELLO" that is 5 steps, and step 3 shows "HI" and "HEL".
			iLengthMax = Mathf.Max(aszTexts[i_Text].Length, iLengthMax);
		}

		int i_Char = 0;
		while(i_Char < iLengthMax)
		{
			i_Char++;
			for(int i_Text = 0; i_Text < gauitxTexts.Length; i_Text++)
			{
				string sz_NChars = aszTexts[i_Text].Substring(0, Mathf.Min(i_Char, aszTexts[i_Text].Length));
				gauitxTexts[i_Text].text = sz_NChars;
				gauitxTexts[i_Text].gameObject.SetActive(true);
			}
			
			vPlayShot();
			
			yield return Timing.WaitForSeconds(f_DelayChar_s);
		}
		
		yield return Timing.WaitForSeconds(f_DelayText_s);
			
		for(i_Char = 0; i_Char < iLengthMax; i_Char++)
		{
			for(int i_Text = 0; i_Text < gauitxTexts.Length; i_Text++)
			{
				int i_EndIndex = gauitxTexts[i_Text].text.Length - 1;
				// A text of length 1 or 0 is not trimmed here; Destroy removes it afterwards.
				if(i_EndIndex > 0)
				{
					gauitxTexts[i_Text].text = gauitxTexts[i_Text].text.Substring(0, i_EndIndex);
				}
			}
			
			vPlayShot();
			
			yield return Timing.WaitForSeconds(f_DelayChar_s);
		}
			
		for(int i_Text = 0; i_Text < gauitxTexts.Length; i_Text++)
		{
			Destroy(gauitxTexts[i_Text].gameObject);
		}
	}
	
	void vPlayShot()
	{
		gscAudio.PlayOneShot(gxImpact, 0.7f);
	}
}
