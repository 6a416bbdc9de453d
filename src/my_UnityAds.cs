/*
 * Shows rewarded video ads through Unity Ads and reports the outcome through UnityEvents set in
 * the inspector. show_rewarded picks the _rewardeds entry by name, start_rewarded takes the PC,
 * ready or not-ready path, and end_rewarded handles the ad result. A cur_rewarded with a non-empty
 * name marks a request in progress; each ending path replaces it with an empty entry and turns
 * screen_holder off.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;


public class my_UnityAds : MonoBehaviour {
	[System.Serializable]
	public class _rewardeds{
		public UnityEvent if_pc;
		public UnityEvent if_ready;
		public UnityEvent if_not_ready;
		
		public UnityEvent if_finished;
		public UnityEvent if_skipped;
		public UnityEvent if_failed;
		public string name = string.Empty;
	}
	
	[SerializeField] public bool testMode;
	[SerializeField] private string iosGameId = "YOUR_IOS_GAME_ID";
	[SerializeField] private string androidGameId = "YOUR_ANDROID_GAME_ID";
	public _rewardeds[] rewardeds;
	public _rewardeds cur_rewarded;
	
	void Start () {
		
		// The Android game ID is used for initialization on every platform.
		string gameId = androidGameId;
		if (Advertisement.isSupported && !Advertisement.isInitialized) {
			Advertisement.Initialize (gameId, testMode);
		}
	}
	
	public bool adv_is_playing(){
		if (Advertisement.isInitialized&&Advertisement.isShowing)
			return(true);
		return(false);
	}
	public bool adv_ready(){
		// && binds tighter than ||, so the Windows editor and player always count as ready.
		if (Advertisement.isInitialized&&Advertisement.IsReady() || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			return(true);
		return(false);
	}
	public void show_rewarded(string name){
		G.NUI.screen_holder.active = true;
		// A request made while another is in progress is dropped, and screen_holder is switched
		// off again.
		if (cur_rewarded.name == string.Empty){
			foreach (_rewardeds item in rewardeds){
				if (item.name == name){
					cur_rewarded = item;
					start_rewarded();
					break;
				}
			}
		}else{
			G.NUI.screen_holder.active = false;
		}
	}
	private void start_rewarded () {
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer){
			cur_rewarded.if_pc.Invoke();
			cur_rewarded = new _rewardeds();
			G.NUI.screen_holder.active = false;
		}else
		if (Advertisement.isInitialized&&Advertisement.IsReady()) {
			cur_rewarded.if_ready.Invoke();
			ShowOptions options = new ShowOptions ();
			// end_rewarded runs when the ad ends and resets cur_rewarded.
			options.resultCallback = end_rewarded;
			Advertisement.Show (null, options);
		} else {
			G.NUI.screen_holder.active = false;
			cur_rewarded.if_not_ready.Invoke();
			cur_rewarded = new _rewardeds();
		}
	}
	
	private void end_rewarded (ShowResult result) {
		switch (result)
		{
		case ShowResult.Finished:
			G.NUI.screen_holder.active = false;
			cur_rewarded.if_finished.Invoke();
			cur_rewarded = new _rewardeds();
			break;
		case ShowResult.Skipped:
			G.NUI.screen_holder.active = false;
			cur_rewarded.if_skipped.Invoke();
			cur_rewarded = new _rewardeds();
			break;
		case ShowResult.Failed:
			G.NUI.screen_holder.active = false;
			cur_rewarded.if_failed.Invoke();
			cur_rewarded = new _rewardeds();
			break;
		}

	}
}
