// Job `utilities`: KUtilities through the scene the example builds.
using System.Linq;
using calraNix;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class UtilitiesTests
{
	[Fact]
	public void LinksOpenPerPlatformAndSceneLoads()
	{
		Host.Reset();
		UtilitiesJob.Build(new Args(new[] { "playstore=P", "appstore=A", "email=me@x.test", "app=My Game" }));
		// Android opens the P link and iPhone the A link, while Linux adds no URL. The contact
		// link encodes spaces and brackets as %20, %5B and %5D.
		Host.SetPlatform(RuntimePlatform.Android);
		KUtilities.vRateApp();
		Host.SetPlatform(RuntimePlatform.IPhonePlayer);
		KUtilities.vRateApp();
		Host.SetPlatform(RuntimePlatform.LinuxPlayer);
		KUtilities.vRateApp();
		KUtilities.vContactUs();
		Assert.Equal(new[] { "P", "A", "mailto:me@x.test?subject=My%20Game%20%5B1.0%5D%20Support&body=" }, Host.OpenedUrls);
		// The number is padded to at least two digits, so 7 becomes 07 and 123 stays as it is.
		Assert.Equal("IHTJ_07.uml", kGameParamsXML.szFileName(7));
		Assert.Equal("IHTJ_123.uml", kGameParamsXML.szFileName(123));
		KUtilities.vGoToScene("Garage");
		// The scene becomes active only after a frame has run.
		Host.Step(0.02f);
		Assert.Equal("Garage", SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("GarageRoot"));
	}

	[Fact]
	public void ShuffleIsAPermutation()
	{
		Host.Reset();
		// Sorting the shuffle of 20 must give exactly 0 to 19, and a count of 0 gives an empty
		// array.
		int[] shuffled = KUtilities.aiGenerateShuffleIndices(20);
		Assert.Equal(Enumerable.Range(0, 20), shuffled.OrderBy(i => i));
		Assert.Empty(KUtilities.aiGenerateShuffleIndices(0));
	}
}
