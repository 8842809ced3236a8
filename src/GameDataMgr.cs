using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved game: every property is written to PlayerPrefs when set, under its name without
/// "m_", and read back when the manager is made.
/// </summary>
public class GameDataMgr
{
    /// <summary> The skin every player has from the start. </summary>
    private const int FirstSkinId = 1001;
    /// <summary> The skin table's random tile, which is no skin to unlock. </summary>
    private const int RandomSkinId = 1000;
    /// <summary> Offline earnings stop growing after this many minutes away. </summary>
    private const int MaxOffLineMinutes = 480;
    /// <summary> Offline coins per minute away, before the OffTime upgrade. </summary>
    private const int OffLineCoinRate = 1;

    #region Getsets
    /// <summary>
    /// Coins owned.
    /// </summary>
    private int coin;
    public int m_Coin
    {
        get
        {
            return coin;
        }
        set
        {
            coin = value;
            PlayerPrefs.SetInt("Coin", coin);
        }
    }

    /// <summary>
    /// Fire-rate upgrade level; shots per second are level + 2.
    /// </summary>
    private int speedLevel;
    public int m_SpeedLevel
    {
        get
        {
            return speedLevel;
        }
        set
        {
            speedLevel = value;
            PlayerPrefs.SetInt("SpeedLevel", speedLevel);
        }
    }

    /// <summary>
    /// Bullet-power upgrade level; +10% per level above 1.
    /// </summary>
    private int powerLevel;
    public int m_PowerLevel
    {
        get
        {
            return powerLevel;
        }
        set
        {
            powerLevel = value;
            PlayerPrefs.SetInt("PowerLevel", powerLevel);
        }
    }

    /// <summary>
    /// Item-time upgrade level (see Gutil.GetItemTime); capped at 40 by MainView.
    /// </summary>
    private int timeLevel;
    public int m_TimeLevel
    {
        get
        {
            return timeLevel;
        }
        set
        {
            timeLevel = value;
            PlayerPrefs.SetInt("TimeLevel", timeLevel);
        }
    }

    /// <summary>
    /// Coin-drop upgrade level; +10% per level above 1.
    /// </summary>
    private int coinLevel;
    public int m_CoinLevel
    {
        get
        {
            return coinLevel;
        }
        set
        {
            coinLevel = value;
            PlayerPrefs.SetInt("CoinLevel", coinLevel);
        }
    }

    /// <summary>
    /// Offline-earnings upgrade level; +10% per level above 1.
    /// </summary>
    private int offLineLevel;
    public int m_OffLineLevel
    {
        get
        {
            return offLineLevel;
        }
        set
        {
            offLineLevel = value;
            PlayerPrefs.SetInt("OffLineLevel", offLineLevel);
        }
    }

    /// <summary>
    /// The level being played; raised when a level is completed.
    /// </summary>
    private int actionLevel;
    public int m_ActionLevel
    {
        get
        {
            return actionLevel;
        }
        set
        {
            actionLevel = value;
            PlayerPrefs.SetInt("ActionLevel", actionLevel);
        }
    }

    /// <summary>
    /// Chosen skin, used while IsRandomSkin is off.
    /// </summary>
    private int skinId;
    public int m_SkinId
    {
        get
        {
            return skinId;
        }
        set
        {
            skinId = value;
            PlayerPrefs.SetInt("SkinId", skinId);
        }
    }

    /// <summary>
    /// Chosen weapon, used while IsWeaponRandom is off.
    /// </summary>
    private int weaponId;
    public int m_WeaponId
    {
        get
        {
            return weaponId;
        }
        set
        {
            weaponId = value;
            PlayerPrefs.SetInt("WeaponId", weaponId);
        }
    }

    /// <summary>
    /// Stored lives, spent one per revive.
    /// </summary>
    private int heartNum;
    public int m_HeartNUm
    {
        get
        {
            return heartNum;
        }
        set
        {
            heartNum = value;
            PlayerPrefs.SetInt("HeartNUm", heartNum);
        }
    }

    /// <summary>
    /// Best score, shown as "Best" on the result screen.
    /// </summary>
    private int highScore;
    public int m_HighScore
    {
        get
        {
            return highScore;
        }
        set
        {
            highScore = value;
            PlayerPrefs.SetInt("HighScore", highScore);
        }
    }

    /// <summary>
    /// Best score of a finished round, saved by the result screen.
    /// </summary>
    private int singleScore;
    public int m_SingleScore
    {
        get
        {
            return singleScore;
        }
        set
        {
            singleScore = value;
            PlayerPrefs.SetInt("SingleScore", singleScore);
        }
    }

    /// <summary>
    /// Rounds played: one per result screen and per level completed; unlocks skins.
    /// </summary>
    private int playAction;
    public int m_PlayAction
    {
        get
        {
            return playAction;
        }
        set
        {
            playAction = value;
            PlayerPrefs.SetInt("PlayAction", playAction);
        }
    }

    /// <summary>
    /// Index of the chosen language in the language table.
    /// </summary>
    private int language;
    public int m_Language
    {
        get
        {
            return language;
        }
        set
        {
            language = value;
            PlayerPrefs.SetInt("Language", language);
        }
    }

    /// <summary>
    /// A random unlocked skin each level instead of m_SkinId.
    /// </summary>
    private bool isRandomSkin;
    public bool IsRandomSkin
    {
        get
        {
            return isRandomSkin;
        }
        set
        {
            isRandomSkin = value;
            PlayerPrefs.SetInt("IsRandomSkin", isRandomSkin ? 1 : 0);
        }
    }

    /// <summary>
    /// A random unlocked weapon each level instead of m_WeaponId.
    /// </summary>
    private bool isWeaponRandom;
    public bool IsWeaponRandom
    {
        get
        {
            return isWeaponRandom;
        }
        set
        {
            isWeaponRandom = value;
            PlayerPrefs.SetInt("IsWeaponRandom", isWeaponRandom ? 1 : 0);
        }
    }

    /// <summary>
    /// The player agreed to the consent screen.
    /// </summary>
    private bool isGdpr;
    public bool m_IsGdpr
    {
        get
        {
            return isGdpr;
        }
        set
        {
            isGdpr = value;
            PlayerPrefs.SetInt("IsGdpr", isGdpr ? 1 : 0);
        }
    }

    /// <summary>
    /// No-ads bought: no between-level ads.
    /// </summary>
    private bool isNoAds;
    public bool m_IsNoAds
    {
        get
        {
            return isNoAds;
        }
        set
        {
            isNoAds = value;
            PlayerPrefs.SetInt("IsNoAds", isNoAds ? 1 : 0);
        }
    }

    /// <summary>
    /// Vibration on.
    /// </summary>
    private bool mobleOpen;
    public bool m_MobleOpen
    {
        get
        {
            return mobleOpen;
        }
        set
        {
            mobleOpen = value;
            PlayerPrefs.SetInt("MobleOpen", mobleOpen ? 1 : 0);
        }
    }

    /// <summary>
    /// Sound effects on.
    /// </summary>
    private bool soundOpen;
    public bool m_SoundOpen
    {
        get
        {
            return soundOpen;
        }
        set
        {
            soundOpen = value;
            PlayerPrefs.SetInt("SoundOpen", soundOpen ? 1 : 0);
        }
    }

    /// <summary>
    /// Background music on.
    /// </summary>
    private bool musicOpen;
    public bool m_MusicOpen
    {
        get
        {
            return musicOpen;
        }
        set
        {
            musicOpen = value;
            PlayerPrefs.SetInt("MusicOpen", musicOpen ? 1 : 0);
        }
    }
    #endregion

    public GameDataMgr()
    {
        coin = PlayerPrefs.GetInt("Coin", 0);
        speedLevel = PlayerPrefs.GetInt("SpeedLevel", 1);
        powerLevel = PlayerPrefs.GetInt("PowerLevel", 1);
        timeLevel = PlayerPrefs.GetInt("TimeLevel", 1);
        coinLevel = PlayerPrefs.GetInt("CoinLevel", 1);
        offLineLevel = PlayerPrefs.GetInt("OffLineLevel", 1);
        actionLevel = PlayerPrefs.GetInt("ActionLevel", 1);
        skinId = PlayerPrefs.GetInt("SkinId", FirstSkinId);
        weaponId = PlayerPrefs.GetInt("WeaponId", 1);
        heartNum = PlayerPrefs.GetInt("HeartNUm", 0);
        highScore = PlayerPrefs.GetInt("HighScore", 0);
        singleScore = PlayerPrefs.GetInt("SingleScore", 0);
        playAction = PlayerPrefs.GetInt("PlayAction", 0);
        language = PlayerPrefs.GetInt("Language", 0);
        isRandomSkin = PlayerPrefs.GetInt("IsRandomSkin", 0) == 1;
        isWeaponRandom = PlayerPrefs.GetInt("IsWeaponRandom", 0) == 1;
        isGdpr = PlayerPrefs.GetInt("IsGdpr", 0) == 1;
        isNoAds = PlayerPrefs.GetInt("IsNoAds", 0) == 1;
        mobleOpen = PlayerPrefs.GetInt("MobleOpen", 1) == 1;
        soundOpen = PlayerPrefs.GetInt("SoundOpen", 1) == 1;
        musicOpen = PlayerPrefs.GetInt("MusicOpen", 1) == 1;
    }

    /// <summary>
    /// Skin 1001 is owned from the start; the others once CheckSkin has saved them unlocked.
    /// </summary>
    public bool IsUnLockSkin(int skinId)
    {
        return skinId == FirstSkinId || PlayerPrefs.GetInt("UnLockSkin_" + skinId, 0) == 1;
    }

    /// <summary>
    /// Unlocks every skin whose table condition (rounds played) is now met, and shows each newly
    /// unlocked one once on the UI canvas.
    /// </summary>
    public void CheckSkin()
    {
        List<Td_Skin.Param> skinList = TableMgr.Instance.GetSkinList();
        for (int i = 0; i < skinList.Count; i++)
        {
            if (skinList[i].SkinId == RandomSkinId || IsUnLockSkin(skinList[i].SkinId))
            {
                continue;
            }
            if (skinList[i].Unlock <= m_PlayAction)
            {
                PlayerPrefs.SetInt("UnLockSkin_" + skinList[i].SkinId, 1);
                Gutil.ShowTargentUI(Singleton.Instance.m_UIMgr.GetCanvas().gameObject, skinList[i], true);
            }
        }
    }

    /// <summary>
    /// A weapon is unlocked once the level reached is at least its table condition.
    /// </summary>
    public bool IsUnLockWeapon(int weaponId)
    {
        return TableMgr.Instance.GetWeapon(weaponId).Unlock <= m_ActionLevel;
    }

    /// <summary>
    /// Saves now as the time the offline count starts from.
    /// </summary>
    public void SetOffLineCoin()
    {
        DateTime now = DateTime.Now;
        OffLineTime offLineTime = new OffLineTime();
        offLineTime.Year = now.Year;
        offLineTime.Mouth = now.Month;
        offLineTime.Day = now.Day;
        offLineTime.Hour = now.Hour;
        offLineTime.Minute = now.Minute;
        offLineTime.Second = now.Second;
        PlayerPrefs.SetString("OffLineTime", JsonUtility.ToJson(offLineTime));
    }

    /// <summary>
    /// Whole minutes since the saved time (at most 480) times the base rate times the OffTime
    /// upgrade's percentage as MainView shows it: level 4 shows 130%, so 90 minutes give 117 coins.
    /// Counted in whole percent, since 1.3 as a float falls short and would give 116. Nothing
    /// saved yet gives 0.
    /// </summary>
    public int GetOffLineCoin()
    {
        string json = PlayerPrefs.GetString("OffLineTime", "");
        if (string.IsNullOrEmpty(json))
        {
            return 0;
        }
        OffLineTime offLineTime = JsonUtility.FromJson<OffLineTime>(json);
        DateTime exitTime = new DateTime(offLineTime.Year, offLineTime.Mouth, offLineTime.Day, offLineTime.Hour, offLineTime.Minute, offLineTime.Second);
        int minutes = (int)(TimeUtil.ExecDateDiff(exitTime, DateTime.Now) / 60);
        if (minutes > MaxOffLineMinutes)
        {
            minutes = MaxOffLineMinutes;
        }
        int percent = (m_OffLineLevel - 1) * 10 + 100;
        return minutes * OffLineCoinRate * percent / 100;
    }

    public bool IsShowOffline()
    {
        return GetOffLineCoin() > 0;
    }
}
