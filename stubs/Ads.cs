// Stand-in for the AdMob and ads plug-ins: they log what was asked, and the ad agent raises its
// events so the game's handlers run. No ad is ever fetched or shown.
using System;
using UnityEngine;

public class AdmobAd
{
	public enum BannerAdType { Smart_Banner }
	public enum AdLayout { Bottom }

	static AdmobAd instance;

	public static AdmobAd Instance()
	{
		if (instance == null)
			instance = new AdmobAd();
		return instance;
	}

	/// <summary>Asks for a banner; it arrives at once (OnReceiveAd) but shows only on ShowBannerAd.</summary>
	public void LoadBannerAd(BannerAdType type, AdLayout layout)
	{
		Debug.Log("Ad: banner " + type + " at " + layout + " requested");
		AdmobAdAgent.RaiseReceiveAd();
	}

	public void ShowBannerAd()
	{
		Debug.Log("Ad: banner shown");
		AdmobAdAgent.RaiseAdShown();
	}

	public void HideBannerAd() { Debug.Log("Ad: banner hidden"); }
}

public static class AdmobAdAgent
{
	public static event Action OnAdShown;
	public static event Action OnReceiveAd;
	public static event Action<string> OnFailedToReceiveAd;

	internal static void RaiseAdShown() { OnAdShown?.Invoke(); }

	internal static void RaiseReceiveAd() { OnReceiveAd?.Invoke(); }

	/// <summary>Drops every handler (for a fresh scene).</summary>
	public static void Clear()
	{
		OnAdShown = null;
		OnReceiveAd = null;
		OnFailedToReceiveAd = null;
	}
}

public class AdsHandler
{
	public static readonly AdsHandler Instance = new AdsHandler();

	public void LoadAd() { Debug.Log("Ad: full-screen ad requested"); }
}
