/*
 * Holds outbound link targets and opens them with Application.OpenURL, one target per public
 * method.
 */
using UnityEngine;

public class links : MonoBehaviour {
	
	internal string quavevan_games_site = "https://studio.example/";
	internal string quavevan_games_twitter = "https://twitter.com/ExampleStudio";
	internal string more_games_ios = "https://itunes.apple.com/us/developer/example-studio/idYOUR_DEVELOPER_ID";
	internal string more_games_android = "https://play.google.com/store/apps/developer?id=Example+Studio";
	
	public string rate_android = "furyturn";
	public string rate_ios     = "YOUR_IOS_APP_ID";
	public void open_more_games(){
		Application.OpenURL(more_games_android);
	}
	
	public void open_rate_game()
	{
		// Builds a store URI by appending rate_android to a fixed package prefix, so rate_android
		// holds only the last part of the package name.
		Application.OpenURL("market://details?id=com.examplestudio." + rate_android);
	}
	
	public void open_quavevan_games_site(){
		Application.OpenURL(quavevan_games_site);
	}
	
	public void open_quavevan_games_twitter(){
		Application.OpenURL(quavevan_games_twitter);
	}

}
