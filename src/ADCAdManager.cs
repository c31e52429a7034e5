using System;
using System.Collections.Generic;
using AdColony;

/// <summary>
/// The kind of a video zone: plain interstitial videos, or rewarded videos (V4VC).
/// </summary>
public class ADCVideoZoneType
{
	public static readonly ADCVideoZoneType Interstitial = new ADCVideoZoneType();
	public static readonly ADCVideoZoneType V4VC = new ADCVideoZoneType();
}

/// <summary>
/// The game's video ads over the AdColony SDK. Zones are known by key; a key is also the GameData
/// counter of the rewarded videos watched in that zone.
/// </summary>
public class ADCAdManager
{
	public const string HomePageAdZone = "HomePageAdZone";
	public const string PlaySceneAdZone = "PlaySceneAdZone";
	private const string appId = "app-game";

	private static ADCAdManager instance;

	/// <summary>
	/// Raised with the zone key when a rewarded video was watched to its end.
	/// </summary>
	public event Action<string> OnV4VCOvreEvent;

	private Dictionary<string, ADCVideoZone> zones = new Dictionary<string, ADCVideoZone>();

	public static ADCAdManager Instance {
		get {
			if (instance == null) {
				instance = new ADCAdManager();
			}
			return instance;
		}
	}

	private ADCAdManager()
	{
		zones.Add(HomePageAdZone, new ADCVideoZone("vz-homepage", ADCVideoZoneType.V4VC));
		zones.Add(PlaySceneAdZone, new ADCVideoZone("vz-playscene", ADCVideoZoneType.V4VC));
		Ads.Configure(appId, zones[HomePageAdZone].zoneId, zones[PlaySceneAdZone].zoneId);
		Ads.OnV4VCResult += OnV4VCResult;
	}

	private void OnV4VCResult(bool success, string zoneId)
	{
		foreach (KeyValuePair<string, ADCVideoZone> zone in zones) {
			if (success && zone.Value.zoneId == zoneId && OnV4VCOvreEvent != null) {
				OnV4VCOvreEvent(zone.Key);
			}
		}
	}

	public static string GetZoneIdByKey(string key)
	{
		ADCVideoZone zone;
		return Instance.zones.TryGetValue(key, out zone) ? zone.zoneId : string.Empty;
	}

	public static bool IsVideoAvailableByZoneKey(string key)
	{
		return Ads.IsVideoAvailable(GetZoneIdByKey(key));
	}

	public static void AddOnAdAvailabilityChangeMethod(Action<bool, string> method)
	{
		Ads.OnAdAvailabilityChange += method;
	}

	public static void RemoveOnAdAvailabilityChangeMethod(Action<bool, string> method)
	{
		Ads.OnAdAvailabilityChange -= method;
	}

	/// <summary>
	/// The pop-ups before and after a rewarded video are not shown by the SDK used here.
	/// </summary>
	public static void ShowVideoAdByZoneKey(string key, bool showPrePopup, bool showPostPopup = false)
	{
		Ads.ShowVideoAd(GetZoneIdByKey(key));
	}
}
