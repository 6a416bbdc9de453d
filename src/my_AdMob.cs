/*
 * Loads a Google Mobile Ads interstitial on Start and shows it on request; once it closes, the UI
 * group named in next_group is shown. screen_holder is on while the ad is on screen and off
 * afterwards. A failed load only sets loaded_fail, so the next load happens when check_loaded_fail
 * is called or after an ad closes.
 */
using UnityEngine;
using GoogleMobileAds.Api;
public class my_AdMob : MonoBehaviour {
	
	private InterstitialAd interstitial;
	public string interstitial_ios;
	public string interstitial_android;
    /// <summary>
    /// Set by the failed-load handler, cleared by the loaded handler, and read by
    /// check_loaded_fail.
    /// </summary>
    private bool loaded_fail;
	public int show_culldown = 2;
	public int max_culldown = 2;
	public string next_group = string.Empty;
    void Start () {
		
		RequestInterstitial ();
	}
	
    public void check_loaded_fail(){
        if (loaded_fail){
            Debug.Log("check_try_to_load admob");
            RequestInterstitial();
        }
    }
    
	/// <summary>
	/// Each call releases the previous InterstitialAd and builds a new one with its own handlers.
	/// The Android unit ID is used on every platform.
	/// </summary>
	public void RequestInterstitial()
	{string adUnitId = interstitial_android;
		if (interstitial != null) interstitial.Destroy();
		interstitial = new InterstitialAd(adUnitId);
		AdRequest request = new AdRequest.Builder().AddKeyword("game")
			.SetGender(Gender.Male)
				.SetBirthday(new System.DateTime(1985, 1, 1))
				.TagForChildDirectedTreatment(false)
				.Build();
		interstitial.OnAdClosed += HandleOnAdClosed;
		interstitial.OnAdLoaded += HandleInterstitialLoaded;
		interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		interstitial.LoadAd(request);
	}	
	/// <summary>
	/// After the ad closes, the group is shown through the delayed path and a new ad is requested.
	/// </summary>
	public void HandleOnAdClosed(object sender, System.EventArgs args)
	{
		G.NUI.screen_holder.active = false;
		G.NUI.delay_show_group(next_group);
		RequestInterstitial ();
	}
	public void HandleInterstitialLoaded(object sender, System.EventArgs args)
	{
		Debug.Log("admob loaded");
        loaded_fail = false;
	}
	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log ("Interstitial Failed to load: " + args.Message);
        loaded_fail = true;
	}
	
	public void show_ad(string _next_group){
		next_group = _next_group;
		// Editor and desktop builds skip the ad and go straight to next_group.
		if(Application.platform==RuntimePlatform.WindowsEditor||Application.platform==RuntimePlatform.OSXEditor||Application.platform==RuntimePlatform.WindowsPlayer||Application.platform==RuntimePlatform.OSXPlayer)
		{
			G.NUI.delay_show_group(next_group);
			G.NUI.screen_holder.active = false;
		}else
		{
			// With no ad loaded, the group is shown at once through show_group rather than the
			// delayed path used after an ad.
			if (interstitial.IsLoaded()) 
			{
				// show_culldown is reset to max_culldown only when an ad is actually shown.
				show_culldown = max_culldown;
				G.NUI.screen_holder.active = true;
				interstitial.Show();
			} else {
				G.NUI.screen_holder.active = false;
				G.NUI.show_group(next_group);
			}
		}
	}
}
