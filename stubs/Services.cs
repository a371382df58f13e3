// Plain stand-ins for the ad SDK (StartApp), the ad service (AdsManager), analytics
// (FlurryAnalyticsHelper) and the rating prompt (UniRate): there is no network, ad network,
// analytics or store here, so each only prints what it was asked to do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace StartApp
{
	public static class StartAppWrapper
	{
		public static void init() => Console.WriteLine("StartApp: ads are off here");
	}
}

namespace UnityEngine.Advertisements
{
	public class AdsManager
	{
		public static readonly AdsManager instance = new AdsManager();

		public void ShowRewardVideo(int id) => Console.WriteLine("Ads: no rewarded video can be had here (video " + id + ")");
	}
}

public class FlurryAnalyticsHelper
{
	public static readonly FlurryAnalyticsHelper m_Instance = new FlurryAnalyticsHelper();

	public void LogEvent(string eventName, Dictionary<string, string> parameters) => Console.WriteLine("Analytics: " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));

	public void SendEvent(string eventName) => Console.WriteLine("Analytics: " + eventName);
}

public class UniRate
{
	private const string PromptedKey = "UniRatePrompted";

	public static readonly UniRate Instance = new UniRate();

	public bool ShouldPromptForRating() => PlayerPrefs.GetInt(PromptedKey) == 0;

	public void PromptIfNetworkAvailable()
	{
		Console.WriteLine("UniRate: please rate this game");
		PlayerPrefs.SetInt(PromptedKey, 1);
	}
}
