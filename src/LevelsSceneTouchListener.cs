/*
 * Drives the level selection scene. A clicked plate stores its index and dimention in Global and
 * loads Game or Game3D by mode. Menu buttons first record the centered plate, then go back, open
 * Top, toggle sound or open About. Scene changes hide the plates and menu and show the loading
 * message.
 */
using UnityEngine;

public class LevelsSceneTouchListener : MonoBehaviour {
	public ELTouchControl elTouchControl;
	public MenuButtonsController mbc;
	public GameObject LevelsPlatesContainer;
	public GameObject LoadingMessage;
	public GameObject Menu;
	public ButtonClickSound bcs;

	void Awake () {
		this.elTouchControl.OnLevelPlateClicked += new ELTouchControl.LevelPlateClicked(LevelPlateClicked);
		this.mbc.OnGameMenuItemClicked += new MenuButtonsController.GameMenuItemClicked(GameMenuItemClicked);
	}
	
	void Start () {
		// A pressed Sound button means sound is on.
		mbc.transform.Find("Sound").GetComponent<GameMenuItem>().SetPressedValue(Global.SoundOn);
	}
	
	void LevelPlateClicked (LevelPlate lp)
	{
		Global.CenterLevelPlateIndex = lp.initLevelsPlatesListIndex;
		Global.LevelToStart = lp.dimention;
		
		bcs.Play();
		
		ShowLoading();
		
		if(Global.gType != GameMode.Quadrogon3D)
			Application.LoadLevel("Game");
		else
			Application.LoadLevel("Game3D");
	}

	void GameMenuItemClicked (GameMenuItem gmi)
	{
		// The centered plate index is stored before any action, so the list can be restored when
		// the scene is shown again.
		LevelPlate lp = elTouchControl.CenterLevelPlate.GetComponent<LevelPlate>();
		
		if(lp!=null)
		{
			Global.CenterLevelPlateIndex = lp.initLevelsPlatesListIndex;
		}
		
		switch (gmi.Name){
			case "Back":
				bcs.Play();
				
				ShowLoading();
			
				// Quadrogon returns to the mode chooser; other game types go straight to
				// LoginScreen.
				if (Global.type == GameType.Quadrogon)
					Application.LoadLevel ("GameMode");
				else
					Application.LoadLevel ("LoginScreen");
				break;
			case "Top":
				bcs.Play();
				
				ShowLoading();
			
				// Top gets this level's last run, not its best. Without a result, clicks and time
				// are 0.
				LevelResults lr = Global.GetLevelResults(lp.dimention, Global.gType);
				if(lr!=null)
				{
					Global.Top99_Level = lr.dimention; 
					Global.Top99_HodsCount = lr.extraClicksCount;
					Global.Top99_TimeMilliseconds = lr.time;
				}
				else
				{
					Global.Top99_Level = lp.dimention;
					Global.Top99_HodsCount = 0;
					Global.Top99_TimeMilliseconds = 0;
				}
			
				Application.LoadLevel ("Top");
				break;
			case "Sound":
				bcs.Play();
				
				gmi.PressButton();
				// The toggled button state becomes SoundOn and is saved as "True" or "False",
				// which ReadSoundPref parses at startup.
				Global.SoundOn = gmi.IsPressed();
				Global.ControlAudioPlayerSound();
			
				Global.RemoveKey ("sound");
				PlayerPrefs.SetString ("sound", Global.SoundOn.ToString());
				break;
			case "Info":
				bcs.Play();
				
				ShowLoading();
			
				Application.LoadLevel("About");
				break;
		}
	}


	void ShowLoading ()
	{
		LevelsPlatesContainer.SetActiveRecursively(false);
		Menu.SetActiveRecursively(false);
		LoadingMessage.SetActiveRecursively(true);
	}
}
