/*
 * Holds game state in static fields that outlive scene loads: game type and mode, purchase and
 * rating flags, sound, level plate info and three per-mode result lists. Results go to PlayerPrefs
 * as one XML string under "results", written by WriteGameResults and read back by ReadResults. The
 * nickname and three flags go as another XML string under "SavedScore". Any save rebuilds the
 * whole record from the current statics. The audio helpers find the object named "AudioPlayer" and
 * do nothing when it is absent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Global {
	public static GameType type = GameType.Hexagon;
	public static GameMode gType = GameMode.Simple;
	public static bool GameWithoutAds = false;
	public static bool GameWasRated = false;
	public static bool GameWith3DMode = false;
	public static bool GameIsUnlim = false;

	public static bool SoundOn = true;
	/// <summary>
	/// Set by the level and mode scenes so the plate list can be restored when it is shown again.
	/// </summary>
	public static int CenterLevelPlateIndex = 0;  
	public static int LevelPlatesCount = 0;

	public static string IOS_GameRateHttp_Hexagon = "";
	public static string ANDROID_GameRateHttp_Hexagon = "market://details?id=com.garvovo.hexagon";
	public static string WINDOWS_GameRateHttp_Hexagon = "";

	public static string IOS_GameRateHttp_Hexagon_Unlim = "";
	public static string ANDROID_GameRateHttp_Hexagon_Unlim = "market://details?id=com.garvovo.hexagonunlim";
	public static string WINDOWS_GameRateHttp_Hexagon_Unlim = "";

	public static string IOS_GameRateHttp_Quadrogon = "";
	public static string ANDROID_GameRateHttp_Quadrogon = "market://details?id=com.garvovo.quadrogon";
	public static string WINDOWS_GameRateHttp_Quadrogon = "";

	public static string IOS_GameRateHttp_Quadrogon_Unlim = "";
	public static string ANDROID_GameRateHttp_Quadrogon_Unlim = "market://details?id=com.garvovo.quadrogonunlim";
	public static string WINDOWS_GameRateHttp_Quadrogon_Unlim = "";

	/// <summary>
	/// Filled by createLevelInfo; the order of insertion defines which plate counts as next.
	/// </summary>
	public static List<LevelShortInfo> levelsInfo = new List<LevelShortInfo>();
	/// <summary>
	/// One list per mode. Each entry is keyed by dimention, and lookups return the first match in
	/// insertion order.
	/// </summary>
	public static List<LevelResults> simpleResults = new List<LevelResults>();
	public static List<LevelResults> hardResults = new List<LevelResults>();
	public static List<LevelResults> _3DResults = new List<LevelResults>();

	/// <summary>
	/// Pads only one-character strings: "7" becomes "07", while "12" and "123" stay as they are.
	/// </summary>
	public static string FormatDateValueToTwoDigitString(string val) {
		if (val.Length==1)
			return "0"+val;
		else
			return val;
	}

	public static void createLevelInfo (LevelPlate lp)
	{
		LevelShortInfo lsi = new LevelShortInfo();
		lsi.index = lp.initLevelsPlatesListIndex;
		lsi.dimention = lp.dimention;
		levelsInfo.Add(lsi);
	}

	/// <summary>
	/// Finds the first entry with a matching index and returns the entry after it in list order.
	/// For indices [0,1,2], asking for 1 gives the entry with index 2, and asking for 2 or an
	/// absent index gives null.
	/// </summary>
	public static LevelShortInfo GetNextLevelPlateInfo (int index)
	{
		if(levelsInfo == null)
			return null;
		
		foreach (LevelShortInfo lsi in levelsInfo) {
			if(lsi.index == index)
			{
				if(levelsInfo.IndexOf(lsi) == levelsInfo.Count - 1)
				{
					return null;
				}
				else
				{
					return levelsInfo[levelsInfo.IndexOf(lsi) +1];
				}
			}
		}

		return null;
	}

	public static string GameAdsShown = "GameAdsShown";
	public static string JustRated = "JustRated";

	/// <summary>
	/// With no key or an empty string the lists are left unchanged. An XML error is thrown from
	/// LoadXml.
	/// </summary>
	public static void ReadResults ()
	{
		if(!PlayerPrefs.HasKey("results"))
			return;
		
		string StringResults = PlayerPrefs.GetString("results");
		
		if(string.IsNullOrEmpty(StringResults))
			return;
		
		XmlDocument xmlDoc = new XmlDocument();
		// A null resolver keeps the parser from fetching any external DTD or entity.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(StringResults);

		// Only the first element of each section tag is used; a missing section leaves that mode's
		// list untouched.
		XmlNodeList nodeListOfallSimpleLevels = xmlDoc.GetElementsByTagName("simple");
		if(nodeListOfallSimpleLevels.Count!=0)
		{
			XmlNode nodeOfallSimpleLevels = nodeListOfallSimpleLevels[0];
			FillGlobalResultsList(nodeOfallSimpleLevels.ChildNodes, GameMode.Simple);
		}

		XmlNodeList nodeListOfallHardLevels = xmlDoc.GetElementsByTagName("hard");
		if(nodeListOfallHardLevels.Count!=0)
		{
			XmlNode nodeOfallHardLevels = nodeListOfallHardLevels[0];
			FillGlobalResultsList(nodeOfallHardLevels.ChildNodes, GameMode.Hard);
		}

		XmlNodeList nodeListOfall3DLevels = xmlDoc.GetElementsByTagName("q3D");
		if(nodeListOfall3DLevels.Count!=0)
		{
			XmlNode nodeOfall3DLevels = nodeListOfall3DLevels[0];
			FillGlobalResultsList(nodeOfall3DLevels.ChildNodes, GameMode.Quadrogon3D);
		}
	}

	/// <summary>
	/// The results are appended to what the list already holds. A mode other than the three named
	/// ones falls back to simpleResults.
	/// </summary>
	public static void FillGlobalResultsList(XmlNodeList nodes, GameMode type)
	{
		if(nodes.Count==0)
			return;

		List<LevelResults> qR = simpleResults;

		if(type == GameMode.Simple)
			qR = simpleResults;
		else if(type == GameMode.Hard)
			qR = hardResults;
		else if(type == GameMode.Quadrogon3D)
			qR = _3DResults;
	
		foreach (XmlNode oneLevelNode in nodes) {
			LevelResults oneLR = new LevelResults();
			// Each level node needs all five attributes with numeric text. A missing attribute
			// makes the cast value null, and bad text makes Parse throw.
			oneLR.dimention = int.Parse(((XmlAttribute)oneLevelNode.Attributes.GetNamedItem("dimention")).Value);		
			oneLR.time = long.Parse(((XmlAttribute)oneLevelNode.Attributes.GetNamedItem("time")).Value);
			oneLR.bestTime = long.Parse(((XmlAttribute)oneLevelNode.Attributes.GetNamedItem("best_time")).Value);
			oneLR.extraClicksCount = int.Parse(((XmlAttribute)oneLevelNode.Attributes.GetNamedItem("clicks_count")).Value);					
			oneLR.bestExtraClicksCount = int.Parse(((XmlAttribute)oneLevelNode.Attributes.GetNamedItem("best_clicks_count")).Value);
			qR.Add(oneLR);
		}
	}

	/// <summary>
	/// A first result for a dimention becomes both last and best and is always posted. Otherwise
	/// last time and clicks are overwritten, and each best drops only when strictly beaten. With
	/// best 90 s, a new 80 s sets best to 80 and posts; a new 100 s keeps 90 and posts only if
	/// clicks improved. Results are saved in every case.
	/// </summary>
	public static void RememberGameResult(int dimention, GameMode qType, int extraClicksCount, int seconds, int minutes, int hours, int days, MonoBehaviour sender)
	{
		LevelResults lr = GetLevelResults(dimention,qType);

		long time = GetTimeAsSeconds(seconds, minutes, hours, days);
		string stringTime = GetTimeAsStr(seconds, minutes, hours, days);

		bool postScoreOnServer = false;

		if(lr == null)
		{
			CreateNewLevelResult(dimention,qType,time,extraClicksCount);
			postScoreOnServer = true;
		}
		else
		{
			lr.time = time;
			lr.extraClicksCount = extraClicksCount;

			if(lr.time < lr.bestTime)
			{
				lr.bestTime = lr.time;
				postScoreOnServer = true;
			}

			if(lr.extraClicksCount < lr.bestExtraClicksCount)
			{
				lr.bestExtraClicksCount = lr.extraClicksCount;
				postScoreOnServer = true;
			}
		}

		WriteGameResults();

		if(postScoreOnServer)
			ServerWork.PostScoreOnServer(Global.NickName, extraClicksCount, dimention, stringTime, time, sender);
	}

	public static long GetTimeAsSeconds (int seconds, int minutes, int hours, int days)
	{
		// For 5 s, 2 min, 1 h and 0 days this gives 5 + 120 + 3600 = 3725.
		long time = seconds + (minutes*60) + (hours*60*60) + (days*24*60*60);
		return time;
	}

	public static string GetTimeAsStr (int seconds, int minutes, int hours, int days)
	{
		string stringTime = "";
		// Leading units that are zero are dropped only from the top. 2 min 5 s gives "02:05", 1 h
		// adds "01:" in front, and any nonzero day count gives all four fields even when hours are
		// 0.
		if(days==0 && hours==0)
			stringTime = FormatDateValueToTwoDigitString(minutes.ToString()) + ":" + FormatDateValueToTwoDigitString(seconds.ToString());
		else if(days==0 && hours!=0)
			stringTime = FormatDateValueToTwoDigitString(hours.ToString()) + ":" + FormatDateValueToTwoDigitString(minutes.ToString()) + ":" + FormatDateValueToTwoDigitString(seconds.ToString());
		else
			stringTime = FormatDateValueToTwoDigitString(days.ToString()) + ":" + FormatDateValueToTwoDigitString(hours.ToString()) + ":" + FormatDateValueToTwoDigitString(minutes.ToString()) + ":" + FormatDateValueToTwoDigitString(seconds.ToString());

		return stringTime;
	}

	public static void RemoveKey (string dim)
	{
		if(PlayerPrefs.HasKey(dim))
			PlayerPrefs.DeleteKey(dim);

	}

	public static bool KeyExists (string dim)
	{
		return PlayerPrefs.HasKey(dim);
	}

	public static string GetTimeAsString(long time) {
		float calc;
		
		calc = time/60f;
		int seconds = (int)(time/60f); //integer
		calc = calc - seconds;
		int msec = Mathf.RoundToInt(calc*60);
		
		calc = seconds/60f;
		int minutes = (int)(seconds/60f);
		calc = calc - minutes;
		int sec = Mathf.RoundToInt(calc*60);
		
		calc = minutes/24f;
		int hours = (int)(minutes/24f);
		calc = calc - hours;
		int min = Mathf.RoundToInt(calc*24);
		
		if(hours == 0)
			return FormatDateValueToTwoDigitString(min.ToString()) + ":" + FormatDateValueToTwoDigitString(sec.ToString()) + ":" + FormatDateValueToTwoDigitString(msec.ToString());
		else
			return FormatDateValueToTwoDigitString(hours.ToString()) + ":" + FormatDateValueToTwoDigitString(min.ToString()) + ":" + FormatDateValueToTwoDigitString(sec.ToString()) + ":" + FormatDateValueToTwoDigitString(msec.ToString());
	}
	#region work with PlayerPrefs
	
	/// <summary>
	/// Rebuilds the whole results XML from the three lists on every call. The simple, hard and q3D
	/// elements are always written, even when empty, which ReadResults accepts because an empty
	/// list of children returns early.
	/// </summary>
	static void WriteGameResults ()
	{
		RemoveKey("results");
		
		XmlDocument xmlDoc = new XmlDocument();
		
		XmlNode rootNode = xmlDoc.CreateElement("results");
		
		XmlNode simpleLevels = xmlDoc.CreateElement("simple");
		XmlNode hardLevels = xmlDoc.CreateElement("hard");
		XmlNode q3DLevels = xmlDoc.CreateElement("q3D");
		
		WriteLevels(simpleResults, simpleLevels, xmlDoc);
		WriteLevels(hardResults, hardLevels, xmlDoc);
		WriteLevels(_3DResults, q3DLevels, xmlDoc);
		
		rootNode.AppendChild(simpleLevels);
		rootNode.AppendChild(hardLevels);
		rootNode.AppendChild(q3DLevels);
		
		xmlDoc.AppendChild(rootNode);
		
		PlayerPrefs.SetString("results",xmlDoc.InnerXml);
	}

	static void WriteLevels(List<LevelResults> lrList, XmlNode node, XmlDocument xmlD)
	{
		foreach (LevelResults lr in lrList) {
			// The element and attribute names must match those FillGlobalResultsList reads.
			XmlNode oneLevel = xmlD.CreateElement("level");
			
			XmlAttribute dim = xmlD.CreateAttribute("dimention");
			dim.Value = lr.dimention.ToString();
			oneLevel.Attributes.Append(dim);
			
			XmlAttribute time = xmlD.CreateAttribute("time");
			time.Value = lr.time.ToString();
			oneLevel.Attributes.Append(time);
			
			XmlAttribute clicks_count = xmlD.CreateAttribute("clicks_count");
			clicks_count.Value = lr.extraClicksCount.ToString();
			oneLevel.Attributes.Append(clicks_count);
			
			XmlAttribute best_time = xmlD.CreateAttribute("best_time");
			best_time.Value = lr.bestTime.ToString();
			oneLevel.Attributes.Append(best_time);
			
			XmlAttribute best_clicks_count = xmlD.CreateAttribute("best_clicks_count");
			best_clicks_count.Value = lr.bestExtraClicksCount.ToString();
			oneLevel.Attributes.Append(best_clicks_count);
			
			node.AppendChild(oneLevel);
		}
	}
	
	/// <summary>
	/// The bests start equal to the first result, so later runs must be strictly lower to replace
	/// them. A mode other than the three adds nothing.
	/// </summary>
	static void CreateNewLevelResult(int dimention, GameMode qType, long time, int extraClicksCount)
	{
		LevelResults lr = new LevelResults();
		lr.dimention = dimention;
		lr.time = time;
		lr.extraClicksCount = extraClicksCount;
		lr.bestTime = time;
		lr.bestExtraClicksCount = extraClicksCount;

		if(qType == GameMode.Simple)
			simpleResults.Add(lr);
		else if(qType == GameMode.Hard)
			hardResults.Add(lr);
		else if(qType == GameMode.Quadrogon3D)
			_3DResults.Add(lr);
	}

	/// <summary>
	/// Exact dimention match within the mode's list. Gives null when there is no entry or the mode
	/// is not one of the three.
	/// </summary>
	public static LevelResults GetLevelResults (int dimention, GameMode qType) 
	{
		if(qType == GameMode.Simple)
		{
			foreach (LevelResults lr in simpleResults) {
				if(lr.dimention == dimention)
					return lr;
			}	
		}
		else if(qType == GameMode.Hard)
		{
			foreach (LevelResults lr in hardResults) {
				if(lr.dimention == dimention)
					return lr;
			}	
		}
		else if(qType == GameMode.Quadrogon3D)
		{
			foreach (LevelResults lr in _3DResults) {
				if(lr.dimention == dimention)
					return lr;
			}	
		}

		return null;
	}

	/// <summary>
	/// Returns the first entry in insertion order whose dimention is at least the one requested,
	/// not the smallest such entry. For stored dims [5,3,4], asking for 4 gives the entry with 5.
	/// </summary>
	public static LevelResults GetLevelResultsMoreEqualsThisDimention (int dimention, GameMode qType) 
	{
		if(qType == GameMode.Simple)
		{
			foreach (LevelResults lr in simpleResults) {
				if(lr.dimention >= dimention)
					return lr;
			}	
		}
		else if(qType == GameMode.Hard)
		{
			foreach (LevelResults lr in hardResults) {
				if(lr.dimention >= dimention)
					return lr;
			}	
		}
		else if(qType == GameMode.Quadrogon3D)
		{
			foreach (LevelResults lr in _3DResults) {
				if(lr.dimention >= dimention)
					return lr;
			}	
		}
		
		return null;
	}

	public static void ReadSoundPref ()
	{
		// The value is written as bool.ToString text, "True" or "False". With no key, SoundOn
		// keeps its default of true.
		if(PlayerPrefs.HasKey("sound"))
		{
			string sound = PlayerPrefs.GetString("sound");
			SoundOn = bool.Parse(sound);
		}
	}
	#endregion
	public static void ReadPreferences ()
	{
		ReadSoundPref();
	}

	public static float MaxSoundPlayerVolume = 0.7f;
	public static void SetKey (string key, string val)
	{
		PlayerPrefs.SetString(key, val);
	}

	#region Nick Name Work
	/// <summary>
	/// These are overwritten from the centered plate's results before the Top scene loads.
	/// </summary>
	public static int Top99_Level = 12;
	public static int Top99_HodsCount = 634;
	public static long Top99_TimeMilliseconds = 12345674;
	public static string LoadingScores = "Loading Scores ...";
	public static string NickName = "";
	public static int MaxNickNameSymbolsCount = 13;

	/// <summary>
	/// All four values of the saved record are rewritten together, so any setter saves the current
	/// flags as well.
	/// </summary>
	public static void SetNickName(string nickName)
	{
		NickName = nickName;
		
		Save__NickName_WasRated_AdsSate_3DMode();
	}

	public static void SetWasRated()
	{
		GameWasRated = true;
		
		Save__NickName_WasRated_AdsSate_3DMode();
	}
	
	public static void Read__NickName_WasRated_AdsSate_3DMode() {	
		// GetString gives an empty string for a missing key, and the method then returns with the
		// statics unchanged.
		string strXml = PlayerPrefs.GetString ("SavedScore");
	
		if (string.IsNullOrEmpty(strXml))
			return;
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(strXml);
		
		XmlNodeList data = xmlDoc.DocumentElement.ChildNodes;
		
		// Children are matched by element name. Unknown ones are ignored, and an element that is
		// absent leaves its static as it was.
		foreach (XmlNode node in data) {
			switch (node.Name)
			{
				case "FullVersion":
					GameWithoutAds = bool.Parse(node.Attributes["IsBay"].Value);
				break;	
				case "GetMark":
					GameWasRated = bool.Parse(node.Attributes["Mark"].Value);
				break;						
				case "NickName":
					NickName = node.Attributes["Name"].Value;
				break;	
				case "Mode3D":
					GameWith3DMode = bool.Parse(node.Attributes["Mode"].Value);
				break;						
			}
		}
	}
	
	/// <summary>
	/// The element and attribute names here must match the switch in
	/// Read__NickName_WasRated_AdsSate_3DMode.
	/// </summary>
	public static void Save__NickName_WasRated_AdsSate_3DMode ()
	{
		RemoveKey("SavedScore");
		
		XmlDocument xmlDoc = new XmlDocument();
		
		XmlNode rootNode = xmlDoc.CreateElement("GameScore");
		
		XmlNode FullVersion = xmlDoc.CreateElement("FullVersion");
		XmlAttribute IsBay = xmlDoc.CreateAttribute("IsBay");
		IsBay.Value = GameWithoutAds.ToString();
		FullVersion.Attributes.Append(IsBay);
		rootNode.AppendChild(FullVersion);
		
		XmlNode GetMark = xmlDoc.CreateElement("GetMark");
		XmlAttribute Mark = xmlDoc.CreateAttribute("Mark");
		Mark.Value = GameWasRated.ToString();
		GetMark.Attributes.Append(Mark);
		rootNode.AppendChild(GetMark);
		
		XmlNode NickName = xmlDoc.CreateElement("NickName");
		XmlAttribute Name = xmlDoc.CreateAttribute("Name");
		Name.Value = Global.NickName;
		NickName.Attributes.Append(Name);
		rootNode.AppendChild(NickName);
		
		XmlNode Mode3D = xmlDoc.CreateElement("Mode3D");
		XmlAttribute Mode = xmlDoc.CreateAttribute("Mode");
		Mode.Value = GameWith3DMode.ToString();
		Mode3D.Attributes.Append(Mode);
		rootNode.AppendChild(Mode3D);
		
		xmlDoc.AppendChild(rootNode);
		
		PlayerPrefs.SetString("SavedScore",xmlDoc.InnerXml);
	}
	#endregion

	public static int MaxLevelToStart = 0;
	public static int MinLevelToStart = 10000000;
	
	/// <summary>
	/// Set to the clicked plate's dimention before a game scene loads.
	/// </summary>
	public static int LevelToStart = 3;

	public static bool GAMING = false;
	
	public static void SetDontDestroyOnLoadAudioPlayer()
	{
		// The object is found by name each time. DontDestroyOnLoad keeps it, and its music, alive
		// across later LoadLevel calls.
		GameObject aP = GameObject.Find("AudioPlayer");
		
		if(aP!=null)
			GameObject.DontDestroyOnLoad(aP);
	}
	
	public static void SetDontDestroyOnLoadAudioPlayerAndStartPlay(bool StartPalying)
	{
		GameObject aP = GameObject.Find("AudioPlayer");
		
		if(aP!=null)
		{
			GameObject.DontDestroyOnLoad(aP);
			
			if(StartPalying)
				aP.GetComponent<AudioSource>().Play();
		}
	}
	
	/// <summary>
	/// The object must carry an AudioSource once found. Play or Stop follows the current SoundOn
	/// value.
	/// </summary>
	public static void ControlAudioPlayerSound()
	{
		GameObject aP = GameObject.Find("AudioPlayer");
		
		if(aP!=null)
		{
			if(SoundOn)
				aP.GetComponent<AudioSource>().Play();
			else
				aP.GetComponent<AudioSource>().Stop();
		}
	}
	
	public static void StopAudioPlayerSound()
	{
		GameObject aP = GameObject.Find("AudioPlayer");
		
		if(aP!=null)
		{
			aP.GetComponent<AudioSource>().Stop();
		}
	}
}
