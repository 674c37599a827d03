using UnityEngine;
using EasyMobile;

namespace calraNix
{
	/// <summary>
	/// Configuration for sharing of app screenshot and score
	/// </summary>
	public class scpScreenshotSharer : MonoBehaviour
	{
		// Share message
		[Header("Sharing Config")]
		[Tooltip("Any instances of [score] will be replaced by the actual score achieved in the last game")]
		[TextArea(3, 3)]
		public string shareMessage = "Awesome! I've just scored [score] in Bridges! #bridges";

		// Share image - name of the screenshot file
		public string screenshotFilename = "screenshot.png";
	}
}
