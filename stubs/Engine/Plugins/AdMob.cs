// Stand-in for the AdMob plug-in (AdMobAndroid): no ad ever loads, so no interstitial is ready.
public static class AdMobAndroid
{
	public static void requestInterstital(string interstitialUnitId) { }
	public static bool isInterstitalReady() { return false; }
	public static void displayInterstital() { }
}
