// Stand-in for the RevMob ad SDK, which can't be had here and is not rebuilt: no ad network, no
// app ids checked. ShowFullscreen only says that a fullscreen ad was shown and counts it.
using System.Collections.Generic;

public class RevMob {
	public static int shown;
	public static RevMob Start(Dictionary<string, string> appIds, string name) => new RevMob();
	public void ShowFullscreen() {
		shown++;
		System.Console.WriteLine("RevMob stand-in: fullscreen ad shown");
	}
}
