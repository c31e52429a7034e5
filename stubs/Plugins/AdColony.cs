// Stand-in for the AdColony video-ad SDK (an ad service, not rebuilt). No video is available until
// the host or a test says so; a shown video plays at once to its end and reports the reward.
using System;
using System.Collections.Generic;

namespace AdColony
{
	public static class Ads
	{
		static readonly HashSet<string> available = new HashSet<string> ();
		public static string AppId { get; private set; }
		public static string[] ZoneIds { get; private set; }
		/// <summary>The zones whose videos were shown.</summary>
		public static readonly List<string> Shown = new List<string> ();

		/// <summary>Raised with (available, zoneId) when a zone's availability changes.</summary>
		public static event Action<bool, string> OnAdAvailabilityChange;
		/// <summary>Raised with (success, zoneId) when a rewarded video ends.</summary>
		public static event Action<bool, string> OnV4VCResult;

		public static void Configure (string appId, params string[] zoneIds)
		{
			AppId = appId;
			ZoneIds = zoneIds;
		}

		public static bool IsVideoAvailable (string zoneId) { return available.Contains (zoneId); }

		/// <summary>For the host or a test: a video is (or is no longer) ready in the zone.</summary>
		public static void SetAvailable (string zoneId, bool isAvailable)
		{
			if (isAvailable ? available.Add (zoneId) : available.Remove (zoneId))
				if (OnAdAvailabilityChange != null) OnAdAvailabilityChange (isAvailable, zoneId);
		}

		public static bool ShowVideoAd (string zoneId)
		{
			if (!IsVideoAvailable (zoneId)) return false;
			Shown.Add (zoneId);
			if (OnV4VCResult != null) OnV4VCResult (true, zoneId);
			return true;
		}

		public static void Reset ()
		{
			available.Clear ();
			Shown.Clear ();
			OnAdAvailabilityChange = null;
			OnV4VCResult = null;
		}
	}
}
