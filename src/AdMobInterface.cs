using UnityEngine;

/// <summary>
/// Banner and interstitial ads, shown by the Java activity.
/// </summary>
public class AdMobInterface
{
	private static void CallActivity(string method, params object[] args)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

			jo.Call(method, args);
		}
	}

	public static void DisplayBanner()
	{
		CallActivity("DisplayBanner");
	}

	public static void RemoveBanner()
	{
		CallActivity("RemoveBanner");
	}

	public static void RequestInterstital()
	{
		CallActivity("RequestInterstital");
	}

	/// <summary>
	/// Shows the loaded interstitial after delay seconds.
	/// </summary>
	public static void DisplayInterstitial(float delay)
	{
		CallActivity("DisplayInterstitial", delay);
	}
}
