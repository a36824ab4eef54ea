/*
 * Runs once at startup: Awake loads results, the sound setting and the saved nickname and flags.
 * In the unlimited build it forces the ad and 3D flags on and saves them. It clears per-session
 * keys and keeps the audio player alive; Start then opens LoginScreen.
 */
using UnityEngine;

public class GlobalStartupSettingsReader : MonoBehaviour {

	void Awake () {
		Global.ReadResults();
		Global.ReadPreferences();

		Global.Read__NickName_WasRated_AdsSate_3DMode();
		
		if(Global.GameIsUnlim && (!Global.GameWithoutAds | !Global.GameWith3DMode))
		{
			Global.GameWithoutAds = true;
			Global.GameWith3DMode = true;
			Global.Save__NickName_WasRated_AdsSate_3DMode();
		}

		Global.RemoveKey(Global.GameAdsShown);
		Global.RemoveKey(Global.JustRated);
		Global.SetDontDestroyOnLoadAudioPlayerAndStartPlay(Global.SoundOn);
	}

	void Start () {
		
		Application.LoadLevel("LoginScreen");
		
	}
}
