/*
 * Runs the home screen and the post-level success screen. Init loads the MainUI object onto the UI
 * canvas, finds each widget by name and wires its handler. It then builds the screen in a set
 * order: offline view, success layout, GDPR view, upgrade panel, settings icons, background
 * colours. The upgrade panel shows one of five upgrade types chosen by toggles. The m_UpgradeType
 * setter redraws it through InitData and InitBtnState, and OnClickUpgrade spends coins from the
 * shared game data at the GetLevelUpCoin price. One type may be offered free through a rewarded
 * ad, handled by OnClickFree and the ad callbacks registered in OnRegister.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainView : ViewBase
{
    /// <summary>
    /// Component added to the loaded UI object. Every widget lookup in Init searches under its
    /// transform, and Exit destroys it.
    /// </summary>
    private MainUI m_MainUI;
    private Button btn_SwipeToBegin;
    private Text lbl_SwipeToBegin;

    private Image spr_Mask;

    private Toggle toggle_Speed;
    private Toggle toggle_Power;
    private Toggle toggle_Time;
    private Toggle toggle_Coin;
    private Toggle toggle_OffTime;

    private GameObject m_Title;
    private GameObject m_TopLeft;
    private GameObject m_Sucess;
    private Text lbl_Score;
    private Text lbl_CurLevel;
    private Text lbl_NextLevel;
    private Text lbl_Progress;
    private Slider Slider_Progress;
    private Button btn_TapToContinue;
    private Text lbl_TapToContinue;


    /// <summary>
    /// Strong colours, one per upgrade type, indexed by InitData in the order Speed, Power, Time,
    /// Coin, OffTime. They tint the title strip and the upgrade button.
    /// </summary>
    private Color[] bgColors = new Color[]
    {
        new Color(31/255.0f,165/255.0f,1),
        new Color(180/255.0f,31/255.0f,1),
        new Color(1,98/255.0f,31/255.0f),
        new Color(1,210/255.0f,31/255.0f),
        new Color(91/255.0f,194/255.0f,23/255.0f),
    };

    /// <summary>
    /// Paler tints in the same order as bgColors, used for the panel background of the selected
    /// upgrade type.
    /// </summary>
    private Color[] bgDiColors = new Color[]
    {
        new Color(194/255.0f,231/255.0f,1),
        new Color(241/255.0f,214/255.0f,1),
        new Color(1,216/255.0f,214/255.0f),
        new Color(245/255.0f,235/255.0f,196/255.0f),
        new Color(215/255.0f,245/255.0f,196/255.0f),
    };

    private Image spr_Bg;
    private Image spr_BgTitle;
    private Text lbl_AttributeUpgradeTitle;
    private Text lbl_AttributeUpgrade;
    private Button btn_Upgrade;
    private Image spr_Upgrade;
    private Text lbl_Upgrade;
    private Text lbl_Cost;
    private Button btn_Free;

    private Text lbl_Max;



    private Button btn_Skin;
    private Button btn_Weapon;
    private Button btn_NoAds;
    private Button btn_SettingOut;
    private Button btn_Setting;
    private Button btn_Language;
    private Button btn_Gdpr;
    private Button btn_MobleShake;
    private Button btn_Sound;
    private Button btn_Music;

    private TweenPosition m_Setting;
    private Animation m_Down;
    /// <summary>
    /// True while the settings panel is out. OnClickSetting flips it and plays the tween the
    /// matching way, so it must match the panel's starting position.
    /// </summary>
    private bool IsShowSetting = true;

    /// <summary>
    /// Starts as Power, but Init turns the Speed toggle on, so the panel first opens on Speed.
    /// </summary>
    private UpgradeType upgradeType = UpgradeType.Power;

    /// <summary>
    /// Set only by the constructor. InitUIState reads it to choose between the home layout and the
    /// success layout.
    /// </summary>
    private bool m_IsSucess = false;

    /// <summary>
    /// Free-upgrade slot: -1 means no free offer, otherwise a value from 0 to 4 that InitBtnState
    /// compares with the integer value of the selected upgrade type.
    /// </summary>
    private int AdIndex = -1;
    /// <summary>
    /// Timestamp of the last Upgrade ad request, or -1 before any. AdRequestCallBack shows the ad
    /// only when a response carries this same request time.
    /// </summary>
    private long UpgradeTimer = -1;
    /// <summary>
    /// Timestamp of the last after-level ad request, matched by AdRequestCallBack in the same way
    /// as UpgradeTimer.
    /// </summary>
    private long PerLevelTimer = -1;
    /// <summary>
    /// Set while the Upgrade ad's reward runs OnClickUpgrade, so that call costs nothing.
    /// </summary>
    private bool IsFreeUpgrade = false;
    /// <summary>
    /// Only stores the layout flag. No widget exists until Init runs.
    /// </summary>
    public MainView(bool isSucess = false) {
        m_IsSucess = isSucess;
    }

    /// <summary>
    /// Every set, even to the same value, redraws the whole upgrade panel. Because InitData touches
    /// the widgets, the setter must not run before Init has found them.
    /// </summary>
    public UpgradeType m_UpgradeType
    {
        get
        {
            return this.upgradeType;
        }
        set
        {
            this.upgradeType = value;
            this.InitData();
        }
    }
    public override void Init()
    {
        // Every later lookup is relative to this object's transform. A missing child name would
        // fail at its GetComponent call.
        m_MainUI = Gutil.InstanceGameObject("UI/MainUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<MainUI>();
        btn_SwipeToBegin = Gutil.FindChirdInParent("btn_SwipeToBegin", m_MainUI.transform).GetComponent<Button>();
        lbl_SwipeToBegin = Gutil.FindChirdInParent("lbl_SwipeToBegin", btn_SwipeToBegin.transform).GetComponent<Text>();
        btn_SwipeToBegin.onClick.AddListener(OnClickSwipeToBegin);

        // Adds a PointerClick entry routed to the BaseEventData overload of OnClickSwipeToBegin,
        // next to the button's own onClick listener.
        EventTrigger _et = btn_SwipeToBegin.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry _entry = new EventTrigger.Entry();
        _entry.eventID = EventTriggerType.PointerClick;
        _entry.callback = new EventTrigger.TriggerEvent();
        _entry.callback.AddListener(OnClickSwipeToBegin);
        _et.triggers.Add(_entry);


        spr_Mask = Gutil.FindChirdInParent("spr_Mask", m_MainUI.transform).GetComponent<Image>();

        toggle_Speed = Gutil.FindChirdInParent("toggle_Speed", m_MainUI.transform).GetComponent<Toggle>();
        toggle_Speed.onValueChanged.AddListener(OnToggleValueChange);
        toggle_Power = Gutil.FindChirdInParent("toggle_Power", m_MainUI.transform).GetComponent<Toggle>();
        toggle_Power.onValueChanged.AddListener(OnToggleValueChange);
        toggle_Time = Gutil.FindChirdInParent("toggle_Time", m_MainUI.transform).GetComponent<Toggle>();
        toggle_Time.onValueChanged.AddListener(OnToggleValueChange);
        toggle_Coin = Gutil.FindChirdInParent("toggle_Coin", m_MainUI.transform).GetComponent<Toggle>();
        toggle_Coin.onValueChanged.AddListener(OnToggleValueChange);
        toggle_OffTime = Gutil.FindChirdInParent("toggle_OffTime", m_MainUI.transform).GetComponent<Toggle>();
        toggle_OffTime.onValueChanged.AddListener(OnToggleValueChange);

        this.m_Down = Gutil.FindChirdInParent("Down", m_MainUI.transform).GetComponent<Animation>();
        this.spr_Bg = Gutil.FindChirdInParent("spr_Bg", m_MainUI.transform).GetComponent<Image>();
        this.spr_BgTitle = Gutil.FindChirdInParent("spr_BgTitle", m_MainUI.transform).GetComponent<Image>();
        this.lbl_AttributeUpgradeTitle = Gutil.FindChirdInParent("lbl_AttributeUpgradeTitle", m_MainUI.transform).GetComponent<Text>();
        this.lbl_AttributeUpgrade = Gutil.FindChirdInParent("lbl_AttributeUpgrade", m_MainUI.transform).GetComponent<Text>();
        this.btn_Upgrade = Gutil.FindChirdInParent("btn_Upgrade", m_MainUI.transform).GetComponent<Button>();
        this.btn_Upgrade.onClick.AddListener(OnClickUpgrade);
        this.spr_Upgrade = this.btn_Upgrade.GetComponent<Image>();
        this.lbl_Upgrade = Gutil.FindChirdInParent("lbl_Upgrade", m_MainUI.transform).GetComponent<Text>();
        this.lbl_Cost = Gutil.FindChirdInParent("lbl_Cost", m_MainUI.transform).GetComponent<Text>();

        this.btn_Free = Gutil.FindChirdInParent("btn_Free", m_MainUI.transform).GetComponent<Button>();
        this.btn_Free.onClick.AddListener(OnClickFree);
        this.lbl_Max = Gutil.FindChirdInParent("lbl_Max", m_MainUI.transform).GetComponent<Text>();
        // This must come after the upgrade widgets and lbl_Max are found, because InitData writes
        // to them. The explicit call fills the panel even if turning the toggle on raised no
        // change event. AdIndex is still -1 here, so the Free button stays hidden until InitData
        // runs again below.
        toggle_Speed.isOn = true;
        OnToggleValueChange(true);



        this.btn_Skin = Gutil.FindChirdInParent("btn_Skin", m_MainUI.transform).GetComponent<Button>();
        this.btn_Skin.onClick.AddListener(OnClickSkin);
        this.btn_Weapon = Gutil.FindChirdInParent("btn_Weapon", m_MainUI.transform).GetComponent<Button>();
        this.btn_Weapon.onClick.AddListener(OnClickWeapon);
        this.btn_NoAds = Gutil.FindChirdInParent("btn_NoAds", m_MainUI.transform).GetComponent<Button>();
        this.btn_NoAds.onClick.AddListener(OnClickNoAds);
        this.btn_SettingOut = Gutil.FindChirdInParent("btn_SettingOut", m_MainUI.transform).GetComponent<Button>();
        this.btn_SettingOut.onClick.AddListener(OnClickSetting);
        this.btn_Setting = Gutil.FindChirdInParent("btn_Setting", m_MainUI.transform).GetComponent<Button>();
        this.btn_Setting.onClick.AddListener(OnClickSetting);
        this.btn_Language = Gutil.FindChirdInParent("btn_Language", m_MainUI.transform).GetComponent<Button>();
        this.btn_Language.onClick.AddListener(OnClickLanguage);
        this.btn_Gdpr = Gutil.FindChirdInParent("btn_Gdpr", m_MainUI.transform).GetComponent<Button>();
        this.btn_Gdpr.onClick.AddListener(OnClickGdpr);

        this.btn_MobleShake = Gutil.FindChirdInParent("btn_MobleShake", m_MainUI.transform).GetComponent<Button>();
        this.btn_MobleShake.onClick.AddListener(OnClickMobleShake);
        this.btn_Sound = Gutil.FindChirdInParent("btn_Sound", m_MainUI.transform).GetComponent<Button>();
        this.btn_Sound.onClick.AddListener(OnClickSound);
        this.btn_Music = Gutil.FindChirdInParent("btn_Music", m_MainUI.transform).GetComponent<Button>();
        this.btn_Music.onClick.AddListener(OnClickMusic);
        this.m_Setting = Gutil.FindChirdInParent("Setting", m_MainUI.transform).GetComponent<TweenPosition>();

        m_Title = Gutil.FindChirdInParent("Title", m_MainUI.transform);
        m_TopLeft = Gutil.FindChirdInParent("TopLeft", m_MainUI.transform);
        m_Sucess = Gutil.FindChirdInParent("Sucess", m_MainUI.transform);
        lbl_Score = Gutil.FindChirdInParent("lbl_Score", m_MainUI.transform).GetComponent<Text>();
        lbl_CurLevel = Gutil.FindChirdInParent("lbl_CurLevel", m_MainUI.transform).GetComponent<Text>();
        lbl_NextLevel = Gutil.FindChirdInParent("lbl_NextLevel", m_MainUI.transform).GetComponent<Text>();
        lbl_Progress = Gutil.FindChirdInParent("lbl_Progress", m_MainUI.transform).GetComponent<Text>();
        Slider_Progress = Gutil.FindChirdInParent("Slider_Progress", m_MainUI.transform).GetComponent<Slider>();
        btn_TapToContinue = Gutil.FindChirdInParent("btn_TapToContinue", m_MainUI.transform).GetComponent<Button>();
        btn_TapToContinue.onClick.AddListener(OnClickTapToContinue);
        lbl_TapToContinue = Gutil.FindChirdInParent("lbl_TapToContinue", m_MainUI.transform).GetComponent<Text>();

        // Order matters: InitUIState may pick AdIndex, and InitData must run after it so
        // InitBtnState can show the Free button for that type.
        InitOffLine();



        InitUIState();
        InitGdpr();
        InitData();
        InitSetting();

        // The mask colour is read from the skin table by the saved skin id. UpdateBgCallBack then
        // sets it again from the wall's skin, so the final colour comes from the wall.
        var skin = TableMgr.Instance.GetSkin(Singleton.Instance.m_GameDataMgr.m_SkinId);
        spr_Mask.color = Gutil.StringToColor(skin.MainBgColor);
        UpdateBgCallBack(0,null);
        if(Gutil.SkinChangeColor())
        {
            lbl_SwipeToBegin.color = Color.white;
            lbl_TapToContinue.color = Color.white;
        }
        else
        {
            lbl_SwipeToBegin.color = Color.black;
            lbl_TapToContinue.color = Color.black;
        }
    }

    /// <summary>
    /// Opens the GDPR view on top of this one only while the saved consent flag is false.
    /// </summary>
    private void InitGdpr()
    {
        if(!Singleton.Instance.m_GameDataMgr.m_IsGdpr)
        {
            Singleton.Instance.m_UIMgr.Show(ViewName.Gdpr,new GdprView());
        }
    }

    /// <summary>
    /// In success mode, hides the start button, title and top-left group and shows the
    /// level-complete panel. The home layout needs no changes here.
    /// </summary>
    private void InitUIState()
    {
        if (m_IsSucess)
        {
            btn_SwipeToBegin.gameObject.SetActive(false);
            m_Title.SetActive(false);
            m_TopLeft.gameObject.SetActive(false);
            m_Sucess.SetActive(true);
            this.InitSucess();

            // Random.Range with integer bounds excludes the upper bound, so this gives 0 to 4, one
            // per upgrade type. A free upgrade is offered only when an Upgrade ad is reported
            // available.
            if (Singleton.Instance.m_GSdk.AdAvailable("Upgrade", 0)) {
                AdIndex = UnityEngine.Random.Range(0,5);
                if(AdIndex>=5) {
                    AdIndex = 4;
                }
            }
            lbl_Score.text = Gutil.ConvertNum(Singleton.Instance.m_GameMgr.m_GameScore);
            Singleton.Instance.m_GSdk.AdAvailable("PerLevel",0);
            // These counters change after InitSucess has filled its labels. For example, with
            // m_ActionLevel at 3, the panel shows levels 3 and 4, and the saved level then becomes
            // 4.
            Singleton.Instance.m_GameDataMgr.m_PlayAction++;
            Singleton.Instance.m_GameDataMgr.CheckSkin();
            Singleton.Instance.m_GameDataMgr.m_ActionLevel++;
        }
        else
        {
            
        }
    }

    public override void OnRegister()
    {
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateLanguage,UpdateLanguageCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdRequestCallBack,AdRequestCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd,AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdClose,AdCloseCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.BuySubscriptionSucess,BuySubscriptionSucess);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateBg,UpdateBgCallBack);
    }

    public override void OnUnRegister()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateLanguage,UpdateLanguageCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdRequestCallBack,AdRequestCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdMoiveEnd,AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdClose,AdCloseCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.BuySubscriptionSucess,BuySubscriptionSucess);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateBg,UpdateBgCallBack);
        
    }

    /// <summary>
    /// Plays the MoveOut clip and ends the view 0.1 s before the clip length. MainUI.CloseMain and
    /// the timer that destroys the MainUI component both use that same delay.
    /// </summary>
    public override void Exit()
    {
        m_Down.Play("MoveOut");
        m_MainUI.CloseMain(m_Down["MoveOut"].length-0.1f);
        Singleton.Instance.m_TimeUtil.AddTimer(new TimerData(m_Down["MoveOut"].length-0.1f,()=>{
            Object.Destroy(m_MainUI);
        }));
    }

    /// <summary>
    /// Handler for the UpdateBg event, and also called directly at the end of Init. It takes the
    /// mask colour from the current wall skin and picks white or black prompt text to match it.
    /// </summary>
    private void UpdateBgCallBack(int id, object param)
    {
        var skin = Singleton.Instance.m_GameMgr.m_Wall.m_skin;
        spr_Mask.color = Gutil.StringToColor(skin.MainBgColor);
        if(Gutil.SkinChangeColor())
        {
            lbl_SwipeToBegin.color = Color.white;
            lbl_TapToContinue.color = Color.white;
        }
        else
        {
            lbl_SwipeToBegin.color = Color.black;
            lbl_TapToContinue.color = Color.black;
        }
    }

    /// <summary>
    /// Reloads only localised text. Speed is the one type whose value line also holds a localised
    /// word. The other value lines are plain percentages and need no change.
    /// </summary>
    private void UpdateLanguageCallBack(int id, object param)
    {
        switch (this.upgradeType)
        {
            case UpgradeType.Speed:
                this.lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo(10001);
                this.lbl_AttributeUpgrade.text = (Singleton.Instance.m_GameDataMgr.m_SpeedLevel + 2) + " " + Singleton.Instance.m_GameLanguage.GetInfo(10002);
                break;
            case UpgradeType.Power:
                this.lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo(10003);
                
                break;
            case UpgradeType.Time:
                this.lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo(10009);
                break;
            case UpgradeType.Coin:
                this.lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo(10004);
                break;
            case UpgradeType.OffTime:
                this.lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo(10005);
                break;
        }
    }

    private void InitOffLine()
    {
        if(Singleton.Instance.m_GameDataMgr.IsShowOffline())
        {
            Singleton.Instance.m_UIMgr.Show(ViewName.OffLine,new OffLineUI());
        }
    }


    /// <summary>
    /// Paints the panel for the selected type: colours from the two tables, title, current value
    /// and next-level cost. It then refreshes the buttons.
    /// </summary>
    private void InitData()
    {
        switch (this.upgradeType)
        {
            case UpgradeType.Speed:
                // Speed's value is its level plus 2 followed by a localised word, so level 1 shows
                // "3" and that word.
                this.spr_BgTitle.color = this.bgColors[0];
                this.spr_Upgrade.color = this.bgColors[0];
                this.spr_Bg.color = this.bgDiColors[0];
                this.lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo(10001);
                this.lbl_AttributeUpgrade.text = (Singleton.Instance.m_GameDataMgr.m_SpeedLevel + 2) + " " + Singleton.Instance.m_GameLanguage.GetInfo(10002);
                this.lbl_Cost.text =Gutil.ConvertNum(GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_SpeedLevel));
                break;
            case UpgradeType.Power:
                this.spr_BgTitle.color = this.bgColors[1];
                this.spr_Upgrade.color = this.bgColors[1];
                this.spr_Bg.color = this.bgDiColors[1];
                this.lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo(10003);
                // Shown as a percent, +10% per level above 1. For example, level 3 gives
                // (2*0.1+1)*100 = 120%, with no decimals since the float product is 120.00001.
                this.lbl_AttributeUpgrade.text = (((Singleton.Instance.m_GameDataMgr.m_PowerLevel - 1) * 0.1f + 1.0f) * 100.0f).ToString("f0") + "%";
                this.lbl_Cost.text = Gutil.ConvertNum(GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_PowerLevel));
                break;
            case UpgradeType.Time:
                
                this.spr_BgTitle.color = this.bgColors[2];
                this.spr_Upgrade.color = this.bgColors[2];
                this.spr_Bg.color = this.bgDiColors[2];
                this.lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo(10009);
                // Takes the value Gutil.GetItemTime gives for 10, divides it by 10, shows it as a
                // percent and drops the decimals.
                this.lbl_AttributeUpgrade.text = (Gutil.GetItemTime(10)/10*100).ToString("f0") + "%";
                this.lbl_Cost.text = Gutil.ConvertNum(GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_TimeLevel));
                break;
            case UpgradeType.Coin:
                this.spr_BgTitle.color = this.bgColors[3];
                this.spr_Upgrade.color = this.bgColors[3];
                this.spr_Bg.color = this.bgDiColors[3];
                this.lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo(10004);
                // Same rule as Power: level 1 shows 100% and level 4 shows (3*0.1+1)*100 = 130%.
                this.lbl_AttributeUpgrade.text = (((Singleton.Instance.m_GameDataMgr.m_CoinLevel - 1) * 0.1f + 1) *100.0f).ToString("f0") + "%";
                this.lbl_Cost.text = Gutil.ConvertNum(GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_CoinLevel));
                break;
            case UpgradeType.OffTime:
                this.spr_BgTitle.color = this.bgColors[4];
                this.spr_Upgrade.color = this.bgColors[4];
                this.spr_Bg.color = this.bgDiColors[4];
                this.lbl_AttributeUpgradeTitle.text = Singleton.Instance.m_GameLanguage.GetInfo(10005);
                this.lbl_AttributeUpgrade.text = (((Singleton.Instance.m_GameDataMgr.m_OffLineLevel - 1) * 0.1f + 1)* 100.0f).ToString("f0") + "%";
                this.lbl_Cost.text = Gutil.ConvertNum(GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_OffLineLevel));
                break;
        }
        // Runs after the cost text is set, so lbl_Cost holds the current price whenever
        // InitBtnState makes it visible.
        InitBtnState();
    }

    /// <summary>
    /// Shows either the Free button or the Upgrade button, then enables Upgrade only when coins
    /// cover the price. Only Time has a level cap here.
    /// </summary>
    private void InitBtnState()
    {

        if(AdIndex!=-1&&(int)m_UpgradeType==AdIndex)
        {
            btn_Free.gameObject.SetActive(true);
            btn_Upgrade.gameObject.SetActive(false);
        }
        else
        {
            btn_Free.gameObject.SetActive(false);
            btn_Upgrade.gameObject.SetActive(true);
        }

        switch (this.m_UpgradeType)
        {
            case UpgradeType.Speed:
                this.btn_Upgrade.interactable = Singleton.Instance.m_GameDataMgr.m_Coin>= GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_SpeedLevel);
                lbl_Max.gameObject.SetActive(false);
                lbl_Cost.gameObject.SetActive(true);
                break;
            case UpgradeType.Power:
                this.btn_Upgrade.interactable = Singleton.Instance.m_GameDataMgr.m_Coin>= GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_PowerLevel);
                lbl_Max.gameObject.SetActive(false);
                lbl_Cost.gameObject.SetActive(true);
                break;
            case UpgradeType.Time:
                // At Time level 40 or higher, the cost label is swapped for lbl_Max and the button
                // is disabled whatever the coin balance.
                if(Singleton.Instance.m_GameDataMgr.m_TimeLevel>=40)
                {
                    lbl_Max.gameObject.SetActive(true);
                    lbl_Cost.gameObject.SetActive(false);
                    this.btn_Upgrade.interactable = (false);
                }
                else
                {
                    lbl_Max.gameObject.SetActive(false);
                    lbl_Cost.gameObject.SetActive(true);
                    this.btn_Upgrade.interactable = (Singleton.Instance.m_GameDataMgr.m_Coin>= GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_TimeLevel));
                }
                break;
            case UpgradeType.Coin:
                lbl_Max.gameObject.SetActive(false);
                lbl_Cost.gameObject.SetActive(true);
                this.btn_Upgrade.interactable = (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_CoinLevel));
                break;
            case UpgradeType.OffTime:
                lbl_Max.gameObject.SetActive(false);
                lbl_Cost.gameObject.SetActive(true);
                this.btn_Upgrade.interactable = (Singleton.Instance.m_GameDataMgr.m_Coin >= GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_OffLineLevel));
                break;
        }
    }

    /// <summary>
    /// Overload taken by the EventTrigger entry added in Init. Its body matches the parameterless
    /// onClick handler.
    /// </summary>
    private void OnClickSwipeToBegin(BaseEventData data)
    {
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Ready;
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Main);
        Singleton.Instance.m_UIMgr.Show(ViewName.GamePlay,new GameView());
    }

    private void OnClickSwipeToBegin()
    {
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Ready;
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Main);
        Singleton.Instance.m_UIMgr.Show(ViewName.GamePlay,new GameView());
    }

    /// <summary>
    /// Leaves the success screen for gameplay. Before that, it may raise UpdateBg and UpdatePlayer
    /// when the random-skin or random-weapon flags are set.
    /// </summary>
    private void OnClickTapToContinue()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();

        if(Singleton.Instance.m_GameDataMgr.IsRandomSkin)
        {
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateBg,null);
        }
        if(Singleton.Instance.m_GameDataMgr.IsWeaponRandom)
        {
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdatePlayer,null);
        }
        // The after-level ad is tried only after action level 5. If it is not ready now,
        // AdRequestCallBack can still show it when a response with this PerLevelTimer arrives.
        if(Singleton.Instance.m_GameDataMgr.m_ActionLevel>5)
        {
            PerLevelTimer = TimeUtil.GetNowTimeFrom1970();
            if(Singleton.Instance.m_GSdk.AdAvailable("PerLevel",PerLevelTimer))
            {
                Singleton.Instance.m_GSdk.DisplayAd("PerLevel",PerLevelTimer);
            }
        }
        
        // The game state is set to Ready before this view is closed and the gameplay view is
        // shown.
        Singleton.Instance.m_GameMgr.m_GameState = GameState.Ready;
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Main);
        Singleton.Instance.m_UIMgr.Show(ViewName.GamePlay,new GameView());
    }

    /// <summary>
    /// Buys one level of the selected type when the coin balance covers the price. An unaffordable
    /// click changes nothing, but the click sound still plays and the panel is still redrawn.
    /// </summary>
    private void OnClickUpgrade()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();

        switch (this.m_UpgradeType)
        {
            case UpgradeType.Speed:
                // The price is read before the level changes, so the player pays for the current
                // level. For example, at Speed level 5 it costs 9 coins, then the level becomes 6.
                int speedCoin = GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_SpeedLevel);
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= speedCoin)
                {
                    Singleton.Instance.m_GameDataMgr.m_Coin -= speedCoin;
                    Singleton.Instance.m_GameDataMgr.m_SpeedLevel++;
                    
                }
                break;
            case UpgradeType.Power:
                int powerCoin = GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_PowerLevel);
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= powerCoin)
                {
                    Singleton.Instance.m_GameDataMgr.m_PowerLevel++;
                    Singleton.Instance.m_GameDataMgr.m_Coin -= powerCoin;
                }
                break;
            case UpgradeType.Time:
                int timeCoin = GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_TimeLevel);
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= timeCoin)
                {
                    Singleton.Instance.m_GameDataMgr.m_TimeLevel++;
                    Singleton.Instance.m_GameDataMgr.m_Coin -= timeCoin;
                }
                break;
            case UpgradeType.Coin:
                int coinCoin = GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_CoinLevel);
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= coinCoin)
                {
                    Singleton.Instance.m_GameDataMgr.m_CoinLevel++;
                    Singleton.Instance.m_GameDataMgr.m_Coin -= coinCoin;
                }
                break;
            case UpgradeType.OffTime:
                int offTimeCoin = GetLevelUpCoin(Singleton.Instance.m_GameDataMgr.m_OffLineLevel);
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= offTimeCoin)
                {
                    Singleton.Instance.m_GameDataMgr.m_OffLineLevel++;
                    Singleton.Instance.m_GameDataMgr.m_Coin -= offTimeCoin;
                }
                break;
        }
        // Cleared before InitData so the redrawn cost and button state use real prices and not the
        // zero given during the free upgrade.
        IsFreeUpgrade = false;
        this.InitData();
    }

    /// <summary>
    /// The state argument is ignored. Each toggle is checked in turn and the last one that is on
    /// wins. Every match goes through the m_UpgradeType setter, which redraws the panel each time.
    /// </summary>
    private void OnToggleValueChange(bool state)
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        if (toggle_Speed.isOn)
            m_UpgradeType = UpgradeType.Speed;
        if (toggle_Power.isOn)
            m_UpgradeType = UpgradeType.Power;
        if (toggle_Time.isOn)
            m_UpgradeType = UpgradeType.Time;
        if (toggle_Coin.isOn)
            m_UpgradeType = UpgradeType.Coin;
        if (toggle_OffTime.isOn)
            m_UpgradeType = UpgradeType.OffTime;
    }

    /// <summary>
    /// The progress bar is always full here, because this panel only appears after a level is
    /// finished.
    /// </summary>
    private void InitSucess()
    {
        lbl_CurLevel.text = Singleton.Instance.m_GameDataMgr.m_ActionLevel.ToString();
        lbl_NextLevel.text = (Singleton.Instance.m_GameDataMgr.m_ActionLevel+1).ToString();
        lbl_Progress.text = Singleton.Instance.m_GameLanguage.GetInfo(10012) + " " +Singleton.Instance.m_GameDataMgr.m_ActionLevel + " " +Singleton.Instance.m_GameLanguage.GetInfo(10013);
        Slider_Progress.value = 1f;
    }

    /// <summary>
    /// Shared by btn_Setting and btn_SettingOut. Hiding removes btn_SettingOut at once, while
    /// showing restores it only in the tween's completion callback, after the panel has moved back.
    /// </summary>
    private void OnClickSetting()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        if(IsShowSetting)
        {
            IsShowSetting =false;
            m_Setting.Play(false);
            btn_SettingOut.gameObject.SetActive(false);
        }
        else
        {
            m_Setting.Play(true,()=>{
                btn_SettingOut.gameObject.SetActive(true);
            });
            IsShowSetting =true;
        }
    }

    private void OnClickSkin()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.Show(ViewName.Skin,new SkinView());
    }

    private void OnClickWeapon()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.Show(ViewName.Weapon,new WeaponView());
    }

    private void OnClickLanguage()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.Show(ViewName.Language,new LanguageView());
    }

    private void OnClickGdpr()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.Show(ViewName.Gdpr,new GdprView());
    }

    /// <summary>
    /// Starts the "noads" purchase. The flag is set only later, when the BuySubscriptionSucess
    /// event reaches this view.
    /// </summary>
    private void OnClickNoAds()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.GetComponent<IAPManager>().BuyProductID("noads");
        
    }

    /// <summary>
    /// Handler for the BuySubscriptionSucess event. It saves the no-ads flag in the shared game
    /// data.
    /// </summary>
    private void BuySubscriptionSucess(int id,object param)
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_IsNoAds = true;
    }


    /// <summary>
    /// Flips the saved vibration flag, then swaps the on or off icon. SetNativeSize resizes the
    /// image to the new sprite's own pixel size.
    /// </summary>
    private void OnClickMobleShake()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_MobleOpen = !Singleton.Instance.m_GameDataMgr.m_MobleOpen;
        btn_MobleShake.GetComponent<Image>().sprite = Singleton.Instance.m_GameDataMgr.m_MobleOpen?
        Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_vibration_on@2x"):Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_vibration_off@2x");
        btn_MobleShake.GetComponent<Image>().SetNativeSize();
    }

    private void OnClickSound()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_SoundOpen = !Singleton.Instance.m_GameDataMgr.m_SoundOpen;
        btn_Sound.GetComponent<Image>().sprite = Singleton.Instance.m_GameDataMgr.m_SoundOpen?
        Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_sound_on@2x"):Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_sound_off@2x");
        btn_Sound.GetComponent<Image>().SetNativeSize();
    }

    private void OnClickMusic()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_MusicOpen = !Singleton.Instance.m_GameDataMgr.m_MusicOpen;
        btn_Music.GetComponent<Image>().sprite = Singleton.Instance.m_GameDataMgr.m_MusicOpen?
        Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_music_on@2x"):Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_music_off@2x");
        btn_Music.GetComponent<Image>().SetNativeSize();
    }

    /// <summary>
    /// Sets the three settings icons from the saved flags when the screen opens, using the same
    /// sprite paths as the click handlers.
    /// </summary>
    private void InitSetting()
    {
        this.btn_Music.GetComponent<Image>().sprite = Singleton.Instance.m_GameDataMgr.m_MusicOpen ? 
			Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_music_on@2x") : Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_music_off@2x");
        this.btn_Sound.GetComponent<Image>().sprite = Singleton.Instance.m_GameDataMgr.m_SoundOpen ? 
		Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_sound_on@2x") : Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_sound_off@2x");
        this.btn_MobleShake.GetComponent<Image>().sprite = Singleton.Instance.m_GameDataMgr.m_MobleOpen ? 
		Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_vibration_on@2x") : Gutil.GetUISpriteByPath("Sprite/Add/home_page_icon_vibration_off@2x");
        btn_MobleShake.GetComponent<Image>().SetNativeSize();
        btn_Sound.GetComponent<Image>().SetNativeSize();
        btn_Music.GetComponent<Image>().SetNativeSize();
    }




    /// <summary>
    /// The reward is granted only after the ad movie finishes. The free slot is cleared first, then
    /// OnClickUpgrade runs at no cost.
    /// </summary>
    private void AdMoiveEndCallBack(int id, object param)
    {
        // The event payload is a JSON string that is parsed into AdsitData. Ads for any other
        // site, such as PerLevel, are ignored here.
        string json = (string)param;
        AdsitData data = JsonUtility.FromJson<AdsitData>(json);
        
        if(data!=null&&data.adSite=="Upgrade")
        {
            // This must be cleared before OnClickUpgrade, because that method ends in InitData and
            // InitBtnState, which would show the Free button again while AdIndex still matched.
            AdIndex = -1;
            btn_Free.gameObject.SetActive(false);
            btn_Upgrade.gameObject.SetActive(true);
            IsFreeUpgrade = true;
            OnClickUpgrade();
        }
    }
    


    /// <summary>
    /// Handles an ad request result. An ad is shown only when the result's request time equals the
    /// stored timestamp of the request this view made.
    /// </summary>
    private void AdRequestCallBack(int id, object param)
    {
        string json = (string)param;
        AdsitData data = JsonUtility.FromJson<AdsitData>(json);
        if(data!=null)
        {
            if(data.adSite=="Upgrade")
            {
                // Any Upgrade response moves the free slot to a new random type. The buttons
                // reflect it only on the next InitData, for example when the toggle changes.
                AdIndex = UnityEngine.Random.Range(0,5);
                if(AdIndex>=5) {
                    AdIndex = 4;
                }
            }
            if(data.adSite=="Upgrade" && data.adReqTime == UpgradeTimer)
            {
                Singleton.Instance.m_GSdk.DisplayAd("Upgrade",UpgradeTimer);
            }
            if(data.adSite=="PerLevel" && data.adReqTime == PerLevelTimer)
            {
                Singleton.Instance.m_GSdk.DisplayAd("PerLevel",PerLevelTimer);
            }
        }
    }

     /// <summary>
     /// Gives back the Free button that OnClickFree disabled, once an Upgrade ad closes.
     /// </summary>
     public void AdCloseCallBack(int id,object param)
    {
        string json = (string)param;
        AdsitData data = JsonUtility.FromJson<AdsitData>(json);
        if(data!=null&&data.adSite=="Upgrade")
        {
            btn_Free.interactable = true;
        }
    }

    /// <summary>
    /// A new timestamp is stored for each click. If the ad is not ready now, AdRequestCallBack
    /// shows it later when a response carries this same UpgradeTimer.
    /// </summary>
    private void OnClickFree()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        UpgradeTimer = TimeUtil.GetNowTimeFrom1970();
        // This disables the Free button to stop repeated requests until the ad closes.
        btn_Free.interactable = false;
        if(Singleton.Instance.m_GSdk.AdAvailable("Upgrade", UpgradeTimer))
        {
            Singleton.Instance.m_GSdk.DisplayAd("Upgrade", UpgradeTimer);
        }
        

    }


    /// <summary>
    /// Upgrade price for the current level: ceil((level-1)*level/2.5 + 1). Level 1 costs 1, level 2
    /// costs 2 (0.8+1 rounded up), level 5 costs 9, level 10 costs 37. Nothing while the free
    /// upgrade is given.
    /// </summary>
    public int GetLevelUpCoin(int level)
    {
        // True only during the call to OnClickUpgrade made from AdMoiveEndCallBack, so the upgrade
        // is affordable with any balance and no coins are taken.
        if (IsFreeUpgrade)
            return 0;
        return Mathf.CeilToInt((level - 1) * level / 2.5f + 1);
    }
}
