/*
 * End-of-round results screen. Init instantiates the results prefab and plays a confetti effect.
 * It checks DoubleReward and PerLevel ad availability and resumes enemies unless the player has
 * ended. InitData fills the labels and updates high score, single score and play count, then calls
 * CheckSkin. Tap to continue may show a PerLevel ad after level 5, ends the player, sets
 * GameState.Begin and opens a new MainView. Double reward requests an ad; when its movie ends,
 * m_GameCoin is added to m_Coin.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultView : ViewBase {

	GameObject m_ResultUI;

	GameObject m_Score;
	Text lbl_Score;
	Text lbl_BestScore;

	GameObject m_Progress;
	Text lbl_Progress;
	Slider Slider_Progress;
	GameObject m_CurLevel;
	Text lbl_CurLevel;
	GameObject m_NextLevel;
	Text lbl_NextLevel;

	Button btn_DoubleReward;
	Animation RewardCoin;
	Text lbl_Reward;

	Button btn_TapToContinue;
	Text lbl_TapToContinue;

	/// <summary>
	/// Click timestamps for the two ad sites. A value of -1 means no click yet, so answers to the
	/// 0-stamped availability checks never match either one.
	/// </summary>
	long doubleRewardTimer = -1;
	long perLevelTimer = -1;

	public override void Init ()
	{
		m_ResultUI = Gutil.InstanceGameObject ("UI/ResultUI",Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
		m_Score = Gutil.FindChirdInParent ("Score", m_ResultUI.transform);
		lbl_Score = Gutil.FindChirdInParent ("lbl_Score", m_ResultUI.transform).GetComponent<Text> ();
		lbl_BestScore = Gutil.FindChirdInParent ("lbl_BestScore", m_ResultUI.transform).GetComponent<Text> ();
		m_Progress = Gutil.FindChirdInParent ("Progress", m_ResultUI.transform);
		lbl_Progress = Gutil.FindChirdInParent ("lbl_Progress", m_ResultUI.transform).GetComponent<Text> ();
		Slider_Progress = Gutil.FindChirdInParent ("Slider_Progress", m_ResultUI.transform).GetComponent<Slider> ();
		m_CurLevel = Gutil.FindChirdInParent ("CurLevel", m_ResultUI.transform);
		lbl_CurLevel = Gutil.FindChirdInParent ("lbl_CurLevel", m_ResultUI.transform).GetComponent<Text> ();
		m_NextLevel = Gutil.FindChirdInParent ("NextLevel", m_ResultUI.transform);
		lbl_NextLevel = Gutil.FindChirdInParent ("lbl_NextLevel", m_ResultUI.transform).GetComponent<Text> ();

		btn_TapToContinue = Gutil.FindChirdInParent ("btn_TapToContinue", m_ResultUI.transform).GetComponent<Button> ();
		btn_TapToContinue.onClick.AddListener (OnClickTapToContinue);
		lbl_TapToContinue = Gutil.FindChirdInParent ("lbl_TapToContinue", m_ResultUI.transform).GetComponent<Text> ();

		btn_DoubleReward = Gutil.FindChirdInParent ("btn_DoubleReward", m_ResultUI.transform).GetComponent<Button> ();
		btn_DoubleReward.onClick.AddListener (OnClickDoubleReward);

		RewardCoin = Gutil.FindChirdInParent ("RewardCoin", m_ResultUI.transform).GetComponent<Animation> ();
		lbl_Reward = Gutil.FindChirdInParent ("lbl_Reward", m_ResultUI.transform).GetComponent<Text> ();

		// The confetti sits at y = Screen.height / 2 - 500 in the game canvas, for example 460 on
		// a 1920-pixel-high screen, and is scaled up 300 times on each axis.
		GameObject rainbow =EffectMgr.Instance.ShowEffectLocal ("ConfettiBlastRainbow",Singleton.Instance.m_GameMgr.m_GameCanvas.gameObject,new Vector3 (0, Screen.height / 2 -500, 0),false);
		rainbow.transform.localScale = new Vector3 (300, 300, 300);

		if (Singleton.Instance.m_GSdk.AdAvailable ("DoubleReward", 0L)) { 
			RewardCoin.Play ("ResultLeftRight");
		}

		// Casting to float before dividing keeps the fraction; integer division would give 0 for
		// any count below the total. For example, 40 destroyed of 100 gives 0.4, which is above
		// 0.3, so a 0-stamped PerLevel check is made.
		if ((float)Singleton.Instance.m_GameMgr.m_EnemyControl.DestoryEnemyCount / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount > 0.3f) {
			Singleton.Instance.m_GSdk.AdAvailable ("PerLevel", 0L);
		}

		if (!Singleton.Instance.m_GameMgr.m_Player.IsEnd) {
			Singleton.Instance.m_GameMgr.m_EnemyControl.GoOn ();
		}

		InitData ();
	}

	void InitData()
	{
		// The score is cast to int when it replaces the high score.
		if (Singleton.Instance.m_GameMgr.m_GameScore > Singleton.Instance.m_GameDataMgr.m_HighScore) {
			Singleton.Instance.m_GameDataMgr.m_HighScore = (int)Singleton.Instance.m_GameMgr.m_GameScore;
		}

		// The same destroyed-to-total ratio is shown as a percent with one decimal, followed by
		// localized text 10010. For example, 3 of 8 shows "37.5%".
		lbl_Progress.text = (((float)Singleton.Instance.m_GameMgr.m_EnemyControl.DestoryEnemyCount / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount)*100).ToString("f1") + "% " + Singleton.Instance.m_GameLanguage.GetInfo(10010);

		lbl_Score.text = Gutil.ConvertNum(Singleton.Instance.m_GameMgr.m_GameScore);
		lbl_BestScore.text = Singleton.Instance.m_GameLanguage.GetInfo(10008) +" "+Gutil.ConvertNum(Singleton.Instance.m_GameDataMgr.m_HighScore);
		lbl_CurLevel.text = Singleton.Instance.m_GameDataMgr.m_ActionLevel.ToString();
		lbl_NextLevel.text = (Singleton.Instance.m_GameDataMgr.m_ActionLevel + 1).ToString();
		// The slider gets the raw 0-to-1 ratio rather than the percent.
		Slider_Progress.value = (float)Singleton.Instance.m_GameMgr.m_EnemyControl.DestoryEnemyCount / Singleton.Instance.m_GameMgr.m_EnemyControl.m_ActionEnemyCount;
		lbl_Reward.text = Gutil.ConvertNum(Singleton.Instance.m_GameMgr.m_GameCoin);

		if (Gutil.SkinChangeColor ()) {
			lbl_TapToContinue.color = new Color(0.7058824f,0.7058824f,0.7058824f);
		} else {
			lbl_TapToContinue.color = Color.black;
		}

		// Single score is compared and stored separately from the high score updated above.
		if (Singleton.Instance.m_GameMgr.m_GameScore > Singleton.Instance.m_GameDataMgr.m_SingleScore) {
			Singleton.Instance.m_GameDataMgr.m_SingleScore = (int)Singleton.Instance.m_GameMgr.m_GameScore;
		}

		// Counts one finished play each time the results screen initialises.
		Singleton.Instance.m_GameDataMgr.m_PlayAction ++;

		Singleton.Instance.m_GameDataMgr.CheckSkin ();
	}

	public override void OnRegister ()
	{
		Singleton.Instance.m_EventMgr.AddEvent (EventName.AdRequestCallBack, AdRequestCallBack);
		Singleton.Instance.m_EventMgr.AddEvent (EventName.AdMoiveEnd, AdMoiveEndCallBack);
		Singleton.Instance.m_EventMgr.AddEvent (EventName.AdClose, AdCloseCallBack);
	}

	public override void OnUnRegister ()
	{
		Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdRequestCallBack, AdRequestCallBack);
		Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdMoiveEnd, AdMoiveEndCallBack);
		Singleton.Instance.m_EventMgr.RemoveEvent (EventName.AdClose, AdCloseCallBack);
	}

	void OnClickTapToContinue()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
		// Levels 1 to 5 never show the PerLevel ad. From level 6 up, a fresh timestamp is taken so
		// that only the answer to this request can display it.
		if (Singleton.Instance.m_GameDataMgr.m_ActionLevel > 5) {
			perLevelTimer = TimeUtil.GetNowTimeFrom1970 ();
			if (Singleton.Instance.m_GSdk.AdAvailable ("PerLevel", perLevelTimer)) {
				Singleton.Instance.m_GSdk.DisplayAd ("PerLevel", perLevelTimer);
			}
		}
		Singleton.Instance.m_GameMgr.m_Player.GameEnd ();
		Singleton.Instance.m_GameMgr.m_GameState = GameState.Begin;
		Singleton.Instance.m_UIMgr.CloseView (ViewName.Result);
		Singleton.Instance.m_UIMgr.Show (ViewName.Main, new MainView (false));

	}

	public override void Exit ()
	{
		Object.Destroy (m_ResultUI);
	}

	void AdMoiveEndCallBack(int id, object param)
	{
		string json = (string)param;
		AdsitData data = JsonUtility.FromJson<AdsitData> (json);
		if (data != null)
		{
			if (data.adSite == "DoubleReward")
			{
				// Watching the DoubleReward movie adds the round's m_GameCoin to the saved coin
				// total and plays the move-out animation.
				Singleton.Instance.m_GameDataMgr.m_Coin += (int)Singleton.Instance.m_GameMgr.m_GameCoin;
				RewardCoin.Play ("ResultMoveOut");
			}
		}

	}

	void AdRequestCallBack(int id, object param)
	{
		string json = (string)param;
		AdsitData data = JsonUtility.FromJson<AdsitData> (json);
		if (data != null)
		{
			if (data.adSite == "DoubleReward")
			{
				// Any DoubleReward answer replays the ResultLeftRight animation, whatever its
				// timestamp.
				RewardCoin.Play ("ResultLeftRight");
			}

			// Display needs the timestamp match, so only requests from OnClickDoubleReward or
			// OnClickTapToContinue show an ad.
			if (data.adSite == "DoubleReward" && data.adReqTime == doubleRewardTimer)
			{
				Singleton.Instance.m_GSdk.DisplayAd ("DoubleReward", doubleRewardTimer);
			}

			if(data.adSite == "PerLevel" && data.adReqTime == perLevelTimer)
			{
				Singleton.Instance.m_GSdk.DisplayAd ("PerLevel", perLevelTimer);
			}


		}
	}

	public void AdCloseCallBack(int id, object param)
	{
		string json = (string)param;
		AdsitData data = JsonUtility.FromJson<AdsitData> (json);
		if (data != null)
		{
			if (data.adSite == "DoubleReward")
			{
				
			}
		}
	}


	void OnClickDoubleReward()
	{
		Singleton.Instance.m_MusicMgr.PlayerSoundNormal ();
		doubleRewardTimer = TimeUtil.GetNowTimeFrom1970 ();
		// The button is disabled so the reward can be requested once per results screen; no
		// handler here turns it back on.
		btn_DoubleReward.interactable = false;
		if (Singleton.Instance.m_GSdk.AdAvailable ("DoubleReward", doubleRewardTimer))
		{
			Singleton.Instance.m_GSdk.DisplayAd ("DoubleReward", doubleRewardTimer);
		}
	}

		
}
