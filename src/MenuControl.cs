/*
 * Builds the main menu from saved progress and drives its panel switching. Start reads stars per
 * difficulty from StarControl, unlocks the level buttons and totals the stars, then picks the
 * current level, moving to the next difficulty once a tier is finished and the star total allows
 * it. It writes that choice back to StarControl and sets the title number and localized labels. A
 * frame later it may scroll to a requested mode. Awake builds a clickable privacy-policy label and
 * an underscore line beneath it, and the panel methods show or hide both alongside the menu and
 * level panels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// 新增: 解决 Add Listener without Args to onClick
using UnityEngine.Events;

public class MenuControl : MonoBehaviour
{
    // control title particle
    [SerializeField] ParticleSystem _effectCurrentLevel;

    // text title object
    [SerializeField] TextMeshProUGUI _levelTitle;

    // levelscroll
    [SerializeField] LevelScrollUI _levelScroll;

    // have star to lock
    [SerializeField] StarLockUI _starLock;

    // menu panel
    [SerializeField] GameObject _menu;

    // level panel
    [SerializeField] GameObject _level;

    // setting
    [SerializeField] GameObject _setting;

    // remove ad
    [SerializeField] GameObject _removeAds;
    
    // level new
    [SerializeField] GameObject _newLevel;

    // level level coming soon
    [SerializeField] GameObject _comingSoon;

    // mode of level
    [SerializeField] LevelButtonUI[] _easy, _normal, _hard, _veryHard;

    // star innstance    
    StarControl _starControl;
    
    // current modu , state of level
    EMode _currentMode;

    // state of level now
    int _currentLevel;

    // to set that to level star list
    LevelButtonUI _currentLevelButton;

    // 新增：Text原件
	private Text linkText;
	
	// 新增：Text原件的位置属性
	private RectTransform uiPos;

    // private policy for web
    private GameObject privatePolicy;

    // 新增： under line for private policy web
    private GameObject url_UderLine;

    // 新增:UI text privacy policy under line
    private RectTransform uiUderPos;

    // 新增：Text原件
	private Text underLineTxt;

    // 開始前
    IEnumerator Start()
    {
        Debug.Log("enter MenuControl:Start job....");

        // Awake has already run by now, so linkText exists and can be given its text and click
        // handler here.
        MyAdsManager.Instance.ShowBannerAds();

        //從程式碼加上一個Text 和 設上文字
        linkText.text = "隐私政策";
				
        // 使文字有超連結的行為
        CreateLink(linkText, onButtonClick);

        _removeAds.SetActive(false);

        // Hides the rate entry inside the settings panel, found by child name, so Rate has no
        // visible button there.
        _setting.transform.Find("Rate").gameObject.SetActive(false);

        _starControl = StarControl.Instance;

        // get stars in list
        int currentStars = 0;

        // get star of level
        var easyStars = _starControl.GetStars(EMode.Easy);
        // Each button array must be at least as long as the star array for its mode, since index i
        // is used on both; the running total feeds the unlock checks below and StarLockUI.
        for (int i = 0; i < easyStars.Length; i++)
        {
            _easy[i].Unlock(easyStars[i]);
            currentStars += easyStars[i];
        }

        var normalStars = _starControl.GetStars(EMode.Normal);
        for (int i = 0; i < normalStars.Length; i++)
        {
            _normal[i].Unlock(normalStars[i]);
            currentStars += normalStars[i];
        }

        var hardStars = _starControl.GetStars(EMode.Hard);
        for (int i = 0; i < hardStars.Length; i++)
        {
            _hard[i].Unlock(hardStars[i]);
            currentStars += hardStars[i];
        }

        var veryHardStars = _starControl.GetStars(EMode.VeryHard);
        for (int i = 0; i < veryHardStars.Length; i++)
        {
            _veryHard[i].Unlock(veryHardStars[i]);
            currentStars += veryHardStars[i];
        }

        // get the level of mode in star
        _currentMode = _starControl.GetCurrentMode();

        // get the level of current in star
        _currentLevel = _starControl.GetCurrentLevel();

        // Resolves which button is current and the global level number in the title, which counts
        // every level of the easier modes first; for example with EasyMaxLevel 20, Normal index 4
        // shows 4+1+20 = 25.
        switch (_currentMode)
        {
            case EMode.Easy:
            {
                // Easy with index below the max is still in progress; at or past the max, Normal
                // opens only if the star total reaches NormalLockStars, otherwise the last Easy
                // level stays current.
                if (_currentLevel < _starControl.EasyMaxLevel)
                {
                    _currentLevelButton = _easy[_currentLevel];
                    _levelTitle.text = (_currentLevel + 1).ToString();
                }
                else if (currentStars >= _starControl.NormalLockStars)
                {
                    _currentMode = EMode.Normal;
                    _currentLevel = 0;
                    _currentLevelButton = _normal[_currentLevel];
                    // First Normal level; with EasyMaxLevel 20 the title reads 21.
                    _levelTitle.text = (_starControl.EasyMaxLevel + 1).ToString();
                }
                else
                {
                    // Clamps to the last Easy index so the array access stays in range; with
                    // EasyMaxLevel 20 this is index 19 and the title reads 20.
                    _currentLevel = _starControl.EasyMaxLevel - 1;
                    _currentLevelButton = _easy[_currentLevel];
                    _levelTitle.text = _starControl.EasyMaxLevel.ToString();
                }
                break;
            }

            case EMode.Normal:
            {
                // Same pattern as Easy: continue in Normal, advance to Hard when HardLockStars is
                // met, or hold on the last Normal level.
                if (_currentLevel < _starControl.NormalMaxLevel)
                {
                    _currentLevelButton = _normal[_currentLevel];
                    _levelTitle.text = (_currentLevel + 1 + _starControl.EasyMaxLevel).ToString();
                }
                else if (currentStars >= _starControl.HardLockStars)
                {
                    _currentMode = EMode.Hard;
                    _currentLevel = 0;
                    _currentLevelButton = _hard[_currentLevel];
                    _levelTitle.text = (_starControl.EasyMaxLevel + _starControl.NormalMaxLevel + 1).ToString();
                }
                else
                {
                    _currentLevel = _starControl.NormalMaxLevel - 1;
                    _currentLevelButton = _normal[_currentLevel];
                    _levelTitle.text = (_starControl.EasyMaxLevel + _starControl.NormalMaxLevel).ToString();
                }
                break;
            }

            case EMode.Hard:
            {
                // Same pattern again, with VeryHardLockStars guarding the move to VeryHard.
                if (_currentLevel < _starControl.HardMaxLevel)
                {
                    _currentLevelButton = _hard[_currentLevel];
                    _levelTitle.text = (_currentLevel + 1 + _starControl.EasyMaxLevel + _starControl.NormalMaxLevel).ToString();
                }
                else if (currentStars >= _starControl.VeryHardLockStars)
                {
                    _currentMode = EMode.VeryHard;
                    _currentLevel = 0;
                    _currentLevelButton = _veryHard[_currentLevel];
                    _levelTitle.text = (_starControl.EasyMaxLevel + _starControl.NormalMaxLevel + _starControl.HardMaxLevel + 1).ToString();
                }
                else
                {
                    _currentLevel = _starControl.HardMaxLevel - 1;
                    _currentLevelButton = _hard[_currentLevel];
                    _levelTitle.text = (_starControl.EasyMaxLevel + _starControl.NormalMaxLevel + _starControl.HardMaxLevel).ToString();
                }
                break;
            }

            case EMode.VeryHard:
            {
                // VeryHard has no later mode, so a finished VeryHard only clamps to its last
                // level.
                if (_currentLevel < _starControl.VeryHardMaxLevel)
                {
                    _currentLevelButton = _veryHard[_currentLevel];
                    _levelTitle.text = (_currentLevel + 1 + _starControl.EasyMaxLevel + _starControl.NormalMaxLevel + _starControl.HardMaxLevel).ToString();
                }
                else
                {
                    _currentLevel = _starControl.VeryHardMaxLevel - 1;
                    _currentLevelButton = _veryHard[_currentLevel];
                    _levelTitle.text = (_starControl.EasyMaxLevel + _starControl.NormalMaxLevel + _starControl.HardMaxLevel + _starControl.VeryHardMaxLevel).ToString();
                }
                break;
            }
        }

        // Stores the resolved mode and level on StarControl's static properties, so an advance
        // made above is what later code reads.
        StarControl.CurrentMode = _currentMode;
        StarControl.CurrentLevel = _currentLevel;

        // draw circle of level
        _currentLevelButton.SetCurrentLevel();

        // init of count star to lock
        _starLock.Init(currentStars);

        // the level is normal and current lvel to all normallvel
        _newLevel.SetActive((_currentMode == EMode.Normal) && (_currentLevel >= (_starControl.NormalMaxLevel - 1)));

        // The coming-soon panel always starts hidden.
        _comingSoon.SetActive(false);

        // Overwrites the settings, difficulty and menu labels with fixed localized strings; each
        // Find path must match the scene hierarchy or GetComponent is called on a missing object.
        _setting.transform.Find("Title").GetComponent<TextMeshProUGUI>().text = "设置";

        _levelScroll.transform.Find("Scroll View/Viewport/Content/Easy/Title").GetComponent<TextMeshProUGUI>().text = "容易";

        _levelScroll.transform.Find("Scroll View/Viewport/Content/Normal/Title").GetComponent<TextMeshProUGUI>().text = "一般";

        _levelScroll.transform.Find("Scroll View/Viewport/Content/Hard/Title").GetComponent<TextMeshProUGUI>().text = "困难";

        _levelScroll.transform.Find("Scroll View/Viewport/Content/VeryHard/Title").GetComponent<TextMeshProUGUI>().text = "非常困难";

        _menu.transform.Find("CurrentLevel").GetComponent<TextMeshProUGUI>().text = "关卡";

        // delay to run ScrollToMode
        yield return null;

        // scroll to start point
        ScrollToMode(LevelControl.ShowMode);

        // start using mode of level
        LevelControl.ShowMode = EMode.Easy;
    }

    // scroll to mode
    void ScrollToMode(EMode mode)
    {
        // return equal easy
        if (mode == EMode.Easy)
            return;

        // open level page
        OpenLevel(false);

        // Scrolls the level list to the section for the given mode.
        _levelScroll.MoveTo(mode);

        // A zero-to-zero tween is used only as a 0.75 second timer, so the particle is placed at
        // the button after the scroll has moved it.
        LeanTween.value(0f, 0f, 0.75f).setOnComplete(() =>
        {
            // translate to between of palce of level  with particle
            _effectCurrentLevel.transform.position = _currentLevelButton.transform.position;
            _effectCurrentLevel.Play();

            // draw circle picture
            _currentLevelButton.SetCurrentLevel();
        });
    }

    // premium
    public void BuyRemoveAds()
    {
        Debug.Log("enter MenuControl:BuyRemoveAds job....");

        // IAPManager handles the purchase; this only forwards the tap.
        IAPManager.Instance.BuyRemoveAds();
    }

    // premium
    public void DisableButtonAds()
    {
        Debug.Log("enter MenuControl:DisableButtonAds job....");

        // Hides the remove-ads button, which Start also hides on every menu load.
        _removeAds.SetActive(false);
    }

    public void OpenLeaderboard()
    {
        Debug.Log("enter MenuControl:OpenLeaderboard job.....");

        // Only shows a chance-based interstitial; no leaderboard is opened here.
        MyAdsManager.Instance.ShowRandomInterstitial(50);
    }

    // setting
    public void SettingPanel(bool active)
    {
        Debug.Log("enter MenuControl:SettingPanel job....");

        MyAdsManager.Instance.ShowRandomInterstitial(50);

        // With active true the settings panel replaces the menu and the privacy label and its
        // underline are hidden; with false the menu and both return.
        _menu.SetActive(!active);

        _setting.SetActive(active);
        privatePolicy.SetActive(!active);
        url_UderLine.SetActive(!active);

    }

    // push mode
    public void OpenLevel(bool moveToCurrent = true)
    {
        Debug.Log("enter MenuControl:OpenLevel job....");

        // The interstitial is requested before the panel switch, so it runs on every path into the
        // level page, including the call from ScrollToMode.
        MyAdsManager.Instance.ShowRandomInterstitial(50);

        // The privacy label and underline belong to the menu view and are hidden while the level
        // page is open.
        _menu.SetActive(false);
        _level.SetActive(true);
        privatePolicy.SetActive(false);
        url_UderLine.SetActive(false);

        // move to level page
        if (moveToCurrent)
        {
            // Resetting to the top before moving to the button position gives the scroll a fixed
            // starting point.
            _levelScroll.MoveToTop();

            _levelScroll.MoveTo(_currentLevelButton.transform.position);

            // Same timer trick as ScrollToMode but one second long, then the particle and the
            // current-level marker are placed on the button.
            LeanTween.value(0f, 0f, 1f).setOnComplete(() =>
            {
                _effectCurrentLevel.transform.position = _currentLevelButton.transform.position;

                _effectCurrentLevel.Play();
                
                _currentLevelButton.SetCurrentLevel();
            });
        }
    }

    // push mode
    public void OpenMenu()
    {
        Debug.Log("enter MenuControl:OpenMenu job....");

        // Reverses OpenLevel, bringing back the menu together with the privacy label and
        // underline.
        _menu.SetActive(true);
        _level.SetActive(false);
        privatePolicy.SetActive(true);
        url_UderLine.SetActive(true);
    }

    public void Play()
    {
        Debug.Log("enter MenuControl:Play job....");

        MyAdsManager.Instance.ShowRandomInterstitial(50);

        // StarControl starts whichever level it holds as current, which Start resolved and stored
        // earlier.
        _starControl.PlayCurrentLevel();
    }

    public void Rate()
    {
        Debug.Log("enter MenuControl:Rate job.....");

        // 連線到網址
        Application.OpenURL("https://xxx.com");
    }

    private void Awake()
	{
        Debug.Log("enter MenuControl:Awake job....");
					
        // The underline is created before the link text, so both are parented to this object in
        // that order.
        SetPolicyUnderLine();

        // 創建游戲物件
        privatePolicy = new GameObject("Text");
        // 並添加RectTransform組件
        uiPos = privatePolicy.AddComponent<RectTransform>();
        // 添加Text組件
        linkText = privatePolicy.AddComponent<Text>();
				
        // 設置父物件
        privatePolicy.transform.SetParent(this.gameObject.transform);
				
        // 設置大小
        uiPos.sizeDelta = new Vector2(100, 40);
        // 一定要設置anchoredPosition3D而不是position
        uiPos.anchoredPosition3D = new Vector3(0, 0, 0);
        // Position is set several times; only the final world position assigned below decides
        // where the label sits.
        uiPos.anchoredPosition = new Vector2(10, 10);
        uiPos.localScale = new Vector3(1, 1, 1);
        uiPos.localPosition = new Vector3(0, 0, 0);

        // user privacy policy and set to bottom center
        Vector3 size_LD = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0));

        // Only the y of the screen's bottom edge in world space is used; x is fixed at 0, and the
        // label sits 1.9 units above that edge.
        uiPos.position = new Vector3(0, size_LD.y + 1.9f, 0);
				
        // 使此Text可以支持超連結語法
        linkText.supportRichText = true;
				
        // 设置Text大小、颜色、字体等
        linkText.fontSize = 35;
        linkText.color = Color.white;
        // Uses Unity's built-in Arial font, so no font asset has to be assigned in the scene.
        linkText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
        linkText.fontStyle = FontStyle.BoldAndItalic;
        linkText.alignment = TextAnchor.MiddleCenter;
        // Overflow in both directions lets the text draw past the 100 by 40 rect instead of being
        // cut or wrapped.
        linkText.horizontalOverflow = HorizontalWrapMode.Overflow;
        linkText.verticalOverflow = VerticalWrapMode.Overflow;
        linkText.text = "隐私政策";

	}

    // 創建超連結
	public void CreateLink(Text text, UnityAction onClickBtn)
	{
		// A null Text leaves nothing wired and no Button added.
		if (text == null)
        {
			return;
        }

        // Adds a Button to the Text's own object so a tap on the label calls the given action.
        text.gameObject.AddComponent<Button>().onClick.AddListener(onClickBtn);
	}

    // 開啟tran 和 粒子
    private void PlayEffectCurrentLevel()
    {
        // translate to mode
        _effectCurrentLevel.transform.position = _currentLevelButton.transform.position;    // 開啟級別過周圍動畫

        // Same steps as the tween callbacks in ScrollToMode and OpenLevel, without their delay.
        _effectCurrentLevel.Play();

        // draw circle picture
        _currentLevelButton.SetCurrentLevel();
    }

    // 按下是展示webview of unity
	private void onButtonClick()
	{
		Debug.Log("enter MenuControl:onButtonClick to call ShowUserPrivatePolicy job....");

        // MyAdsManager is responsible for displaying the privacy policy page.
        MyAdsManager.Instance.ShowUserPrivatePolicy();
	}

    // 絆底線
	private void SetPolicyUnderLine()
    {
        // 創建游戲物件
        url_UderLine = new GameObject("Text");
        // 並添加RectTransform組件
        uiUderPos = url_UderLine.AddComponent<RectTransform>();
        // 添加Text組件
        underLineTxt = url_UderLine.AddComponent<Text>();

        // 設置父物件
        url_UderLine.transform.SetParent(this.gameObject.transform);
				
        // 設置大小
        uiUderPos.sizeDelta = new Vector2(100, 40);
        // 一定要設置anchoredPosition3D而不是position
        uiUderPos.anchoredPosition3D = new Vector3(0, 0, 0);
        uiUderPos.anchoredPosition = new Vector2(10, 10);
        uiUderPos.localScale = new Vector3(1, 1, 1);
        uiUderPos.localPosition = new Vector3(0, 0, 0);

        // user privacy policy and set to bottom center
        Vector3 size_LD = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0));

        // Sits 1.88 units above the bottom edge, 0.02 below the link text, so the row of
        // underscores reads as an underline under it.
        uiUderPos.position = new Vector3(0, size_LD.y + 1.88f, 0);
				
        // 使此Text可以支持超連結語法
        underLineTxt.supportRichText = true;
				
        // 设置Text大小、颜色、字体等
        underLineTxt.fontSize = 35;
        underLineTxt.color = Color.white;
        underLineTxt.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
        underLineTxt.alignment = TextAnchor.MiddleCenter;
        underLineTxt.horizontalOverflow = HorizontalWrapMode.Overflow;
        underLineTxt.verticalOverflow = VerticalWrapMode.Overflow;
        // Same size, colour and alignment as the link text but not bold or italic; the underscore
        // count sets how wide the line looks.
        underLineTxt.text = "________";

    }
}
