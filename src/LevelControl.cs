/*
 * Runs one level scene. On start it takes the mode and zero-based level from StarControl's static
 * fields, clamps the level to that mode's maximum, and works out a running level number across all
 * modes for the titles. It then loads the level prefab from Resources and posts Start.
 * StarCountdown drains the star icons over time and lowers _totalStar; when the Completed event
 * arrives, Complete stops that countdown, saves the stars and animates the completion panel.
 * Replay, NextLevel and Restart share the _isLoading guard, and like QuitLevel they wait one
 * second through a LeanTween timer before loading scene 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class LevelControl : ManualSingleton<LevelControl>
{
    #region Privates



    [SerializeField]
    ParticleSystem _effectPlace;
    [SerializeField]
    StarCompleteUI _starComplete;
    [SerializeField]
    RateUI _rate;
    [SerializeField]
    GameObject _replay;
    [SerializeField]
    GameObject _thanks;
    [SerializeField]
    GameObject _border;
    [SerializeField]
    Animator _gameplay;
    [SerializeField]
    Animator _complete;
    [SerializeField]
    Animation _flash;
    [SerializeField]
    private Image[] _starGameplay;
    [SerializeField]
    private  TextMeshProUGUI[] _titleLevels;

    /// <summary>
    /// One-based level within the current mode; StarControl.CurrentLevel always holds this value
    /// minus one.
    /// </summary>
    int _currentLevel = 1;
    /// <summary>
    /// Stars the player would earn right now: reset to 3 by StarCountdown, then lowered to 2 and 1
    /// by StarCountdownRoutine.
    /// </summary>
    int _totalStar = 3;
    GameObject _level;
    /// <summary>
    /// Kept so a new countdown or Complete can stop the running one.
    /// </summary>
    Coroutine _countdown;
    EMode _currentMode;
    /// <summary>
    /// Level number counted across all modes, used for the titles and GetNextCount.
    /// </summary>
    int _totalLevel;
    /// <summary>
    /// Set when a scene change starts and cleared in the timer callback just before LoadScene.
    /// </summary>
    bool _isLoading;
    const string LEVEL = "关卡 ";

    /// <summary>
    /// Overall levels 1-10 give 3, 11-20 give 2, and 21 onward gives 1; Replay passes this to
    /// Admob.ShowInterstitial.
    /// </summary>
    int GetNextCount
    {
        get
        {
            if (_totalLevel < 11)
            {
                return 3;
            }

            if (_totalLevel < 21)
            {
                return 2;
            }

            return 1;
        }
    }





    /// <summary>
    /// Hash of the "Show" bool, used on both the gameplay and complete animators.
    /// </summary>
    static int _showHash = Animator.StringToHash("Show");

    #endregion

    #region Public variables



    /// <summary>
    /// NextLevel sets this when a mode's last level is passed. Being static, it survives the scene
    /// loads.
    /// </summary>
    public static EMode ShowMode = EMode.Easy;

    #endregion

    #region Events

    void Start()
    {
        _currentMode = StarControl.CurrentMode;
        // The stored level is zero-based, so a stored 4 plays level 5; Mathf.Max keeps a stored
        // negative value at level 1.
        _currentLevel = Mathf.Max(1, StarControl.CurrentLevel + 1);

        // Normal, Hard and VeryHard are clamped to their maxima here; Easy is not clamped in
        // Start.
        if (_currentMode == EMode.Normal)
        {
            _currentLevel = Mathf.Min(_currentLevel, StarControl.Instance.NormalMaxLevel);
        }

        if (_currentMode == EMode.Hard)
        {
            _currentLevel = Mathf.Min(_currentLevel, StarControl.Instance.HardMaxLevel);
        }
        if (_currentMode == EMode.VeryHard)
        {
            _currentLevel = Mathf.Min(_currentLevel, StarControl.Instance.VeryHardMaxLevel);
        }
        
        this.RegisterListener(EventID.Completed, (param) => Complete());
        StartCoroutine(InitLevel());

        // PlayerPrefs.GetInt returns 0 for a missing key, so each flag is written only on the
        // first arrival at level 11 or 21.
        if (_currentMode == 0 ) 
        {            
            if (_currentLevel == 11 && PlayerPrefs.GetInt("RatedLv10") < 1)
            {
                PlayerPrefs.SetInt("RatedLv10", 1);
                Debug.Log("取消评论弹出。。。。");
            }

            if (_currentLevel == 21 && PlayerPrefs.GetInt("RatedLv20") < 1)
            {
                PlayerPrefs.SetInt("RatedLv20", 1);
                 Debug.Log("取消评论弹出。。。。");
            }
        }
        // Default completion caption; Complete replaces it based on stars.
        _thanks.transform.parent.transform.Find("Complete/Complete").GetComponent<TextMeshProUGUI>().text = "完成";


    }

    #endregion

    System.Collections.IEnumerator InitLevel()
    {
        // Refill all three star icons; the countdown then drains them.
        _starGameplay[0].fillAmount = 1f;
        _starGameplay[1].fillAmount = 1f;
        _starGameplay[2].fillAmount = 1f;

        // Offsets by the maxima of earlier modes. For example, Hard level 2 with Easy and Normal
        // maxima of 30 gives 2 + 30 + 30 = 62.
        switch (_currentMode)
        {
            case EMode.Easy:
                _totalLevel = _currentLevel;
                break;
            case EMode.Normal:
                _totalLevel = _currentLevel + StarControl.Instance.EasyMaxLevel;
                break;
            case EMode.Hard:
                _totalLevel = _currentLevel + StarControl.Instance.EasyMaxLevel + StarControl.Instance.NormalMaxLevel;
                break;
            case EMode.VeryHard:
                _totalLevel = _currentLevel + StarControl.Instance.EasyMaxLevel + StarControl.Instance.NormalMaxLevel + StarControl.Instance.HardMaxLevel;
                break;
        }

        for (int i = 0; i < _titleLevels.Length; i++) 
        {
            _titleLevels[i].text = LEVEL + _totalLevel;
        }
        yield return null;
        // The prefab path is the mode name and the level, for example "Hard/2"; the instance is
        // parented under this object.
        _level = Instantiate(Resources.Load<GameObject>($"{_currentMode}/{_currentLevel}"), transform);
        _gameplay.SetBool(_showHash, true);
        // Posted only after the level instance exists.
        this.PostEvent(EventID.Start);
    }

    /// <summary>
    /// Moves the single shared particle system to the position and replays it.
    /// </summary>
    public void PlayEffectPlace(Vector3 postion)
    {
        _effectPlace.transform.position = postion;
        _effectPlace.Play();
    }

    

    #region Actions

    /// <summary>
    /// With fewer than 3 stars one caption is used. With 3 stars, levels below 10 get a fixed
    /// caption; otherwise a roll picks one by range: 0-29, 30-49, 50-69, 70-89, 90-119.
    /// </summary>
    void Complete()
    {
        Debug.Log("enter LevelControl:Complete ---------增加开始------");
        
        if (_totalStar < 3)
        {
            _thanks.transform.parent.transform.Find("Complete/Complete").GetComponent<TextMeshProUGUI>().text = "出色完成"; 
        }else if(_totalStar == 3 )
        {
            //小于10，三颗星，显示
            int roll = new System.Random().Next(120);
            if (_currentLevel < 10) 
            {
                _thanks.transform.parent.transform.Find("Complete/Complete").GetComponent<TextMeshProUGUI>().text = "太棒了"; 

            }
            else if (roll < 30)
            {
                _thanks.transform.parent.transform.Find("Complete/Complete").GetComponent<TextMeshProUGUI>().text = "大神完美"; 

            }else if (roll < 50)
            {
                _thanks.transform.parent.transform.Find("Complete/Complete").GetComponent<TextMeshProUGUI>().text = "难以想象成就"; 

            }else if (roll < 70)
            {
                _thanks.transform.parent.transform.Find("Complete/Complete").GetComponent<TextMeshProUGUI>().text = "完美表现"; 

            }else if (roll < 90)
            {
                _thanks.transform.parent.transform.Find("Complete/Complete").GetComponent<TextMeshProUGUI>().text = "非常聪明"; 

            }else if (roll < 120)
            {
                _thanks.transform.parent.transform.Find("Complete/Complete").GetComponent<TextMeshProUGUI>().text = "天才表现"; 

            }else 
            {
                _thanks.transform.parent.transform.Find("Complete/Complete").GetComponent<TextMeshProUGUI>().text = "完美完成"; 

            }
            
        }

        Debug.Log("--------------增加结束---------");
        

        // Stopping the countdown freezes _totalStar at its value when the level was finished.
        if (_countdown != null)
        {
            StopCoroutine(_countdown);
        }

        // The stars are saved before any completion UI plays.
        StarControl.Instance.SetStar(_currentMode, _currentLevel, _totalStar);
        AudioController.Instance.PlayComplete();
        _flash.Play();
        _border.SetActive(true);
        _gameplay.SetBool(_showHash, false);
        _starComplete.ResetStars();
        // The replay button shows only when fewer than 3 stars were earned.
        _replay.SetActive(_totalStar < 3);

        // A tween from 0 to 0 works as a timer. The complete panel shows after 1 s and the stars
        // after 1.75 s.
        LeanTween.value(0, 0, 1).setOnComplete(() => 
        {
            _complete.SetBool(_showHash, true);            
        });

        LeanTween.value(0, 0, 1.75f).setOnComplete(() =>
        {
            _starComplete.ShowStars(_totalStar);
        });

        FindObjectOfType<HintUI>().Completed();
        Analytics.Instance.CompleteLevel(_currentMode, _currentLevel);
    }

    public void QuitLevel()
    {
        Debug.Log("enter LevelControl:QuitLevel job....");
        //显示横幅广告
        MyAdsManager.Instance.ShowBannerAds();

        // Writes the mode and zero-based level back, so the next Start adds one and lands on this
        // level again.
        StarControl.CurrentMode = _currentMode;
        StarControl.CurrentLevel = _currentLevel - 1;

        if (_level != null)
        {
            Destroy(_level);
        }

        _gameplay.SetBool(_showHash, false);
        LeanTween.value(0, 0, 1).setOnComplete(() =>
        {
            // Scene 0 loads after a one-second delay.
            SceneManager.LoadScene(0);
        });
    }



    public void Replay()
    {
        Debug.Log("enter LevelControl:Replay job....");

        //展示奖励视频广告
        MyAdsManager.Instance.ShowRewardVideoAds(eMyAdsTypes.VIDEO,"VIDEO");

        // Ignores repeated taps while a scene change is pending; the ad call above runs even then.
        if (_isLoading)
        {
            return;
        }

        _isLoading = true;

        if (_level != null)
        {
            Destroy(_level);
        }

        _complete.SetBool(_showHash, false);
        _border.SetActive(false);
        LeanTween.value(0, 0, 1).setOnComplete(() =>
        {
            _isLoading = false;
            // Reloads scene 1 without writing StarControl's level fields.
            SceneManager.LoadScene(1);
        });

        Admob.Instance.ShowInterstitial(null, GetNextCount);
    }

    public void NextLevel()
    {
        Debug.Log("enter LevelControl:NextLevel job....");

        //展示随机插屏广告
        MyAdsManager.Instance.ShowRandomInterstitial(70);

        if (_isLoading)
        {
            return;
        }

        _isLoading = true;

        if (_level != null)
        {
            Destroy(_level);
        }

        _complete.SetBool(_showHash, false);
        _border.SetActive(false);

        // At a mode's last level, ShowMode is set to the next mode and QuitLevel goes to scene 0,
        // leaving _isLoading true. Otherwise the level advances by one.
        switch (_currentMode)
        {
            case EMode.Easy:
                if (_currentLevel >= StarControl.Instance.EasyMaxLevel)
                {
                    ShowMode = EMode.Normal;
                    QuitLevel();
                    return;
                }

                _currentLevel++;
                break;
            case EMode.Normal:
                if (_currentLevel >= StarControl.Instance.NormalMaxLevel)
                {
                    ShowMode = EMode.Hard;
                    QuitLevel();
                    return;
                }

                _currentLevel++;
                break;
            case EMode.Hard:
                if (_currentLevel >= StarControl.Instance.HardMaxLevel)
                {
                    ShowMode = EMode.VeryHard;
                    QuitLevel();
                    return;
                }

                _currentLevel++;
                break;
            case EMode.VeryHard:
                // VeryHard ends at its last level and shows the thanks panel. _isLoading stays
                // true, which blocks any further NextLevel, Replay or Restart.
                if (_currentLevel >= StarControl.Instance.VeryHardMaxLevel)
                {
                    ShowMode = EMode.VeryHard;
                    _thanks.SetActive(true);
                    _thanks.transform.Find("Title").GetComponent<TextMeshProUGUI>().text = "恭喜";
                    _thanks.transform.Find("Content").GetComponent<TextMeshProUGUI>().text = "感谢您玩这个游戏，更多关卡更新中……";
                    return;
                }

                _currentLevel++;
                break;
        }

        // After one second the new level is stored zero-based, so moving from 5 to 6 stores 5, and
        // scene 1 reloads.
        LeanTween.value(0, 0, 1).setOnComplete(() =>
        {
            _isLoading = false;
            StarControl.CurrentMode = _currentMode;
            StarControl.CurrentLevel = _currentLevel - 1;
            SceneManager.LoadScene(1);
        });

        Debug.Log("show Interstitial ads job in here ......");
    }



    /// <summary>
    /// Hides the gameplay panel and reloads scene 1 after one second, keeping the stored level as
    /// it is.
    /// </summary>
    public void Restart()
    {
        Debug.Log("enter LevelControl:Restart job....");
        //展示随机插屏广告
        MyAdsManager.Instance.ShowRandomInterstitial(50);

        if (_isLoading)
        {
            return;
        }

        _isLoading = true;

        if (_level != null)
        {
            Destroy(_level);
        }

        _gameplay.SetBool(_showHash, false);
        LeanTween.value(0, 0, 1).setOnComplete(() =>
        {
            _isLoading = false;
            SceneManager.LoadScene(1);
        });
    }

    public void ShowHint(int step)
    {
        Debug.Log("enter LevelControl:ShowHint job....");
        Level.Instance.Hint(step);
    }

    /// <summary>
    /// Restarts the countdown from 3 stars, stopping any earlier run first.
    /// </summary>
    public void StarCountdown(int star1, int star2, int star3)
    {
        _totalStar = 3;

        if (_countdown != null)
        {
            StopCoroutine(_countdown);
        }

        _countdown = StartCoroutine(StarCountdownRoutine(star1, star2, star3));
    }

    #endregion

    /// <summary>
    /// Spends star1 seconds draining the first icon and then star2 seconds draining the second; the
    /// third icon is never drained, so _totalStar never falls below 1. A zero duration skips its
    /// loop at once.
    /// </summary>
    System.Collections.IEnumerator StarCountdownRoutine(int star1, int star2, int star3)
    {
        float elapsedTime = star1;
        
        while (elapsedTime > 0)
        {
            elapsedTime -= Time.deltaTime;
            // Fill is remaining over total, so 15 s left of 30 gives 0.5.
            _starGameplay[0].fillAmount = elapsedTime / star1;
            yield return null;
        }

        _totalStar = 2;
        _starGameplay[0].fillAmount = 0f;
        elapsedTime = star2;
        while (elapsedTime > 0)
        {
            elapsedTime -= Time.deltaTime;
            _starGameplay[1].fillAmount = elapsedTime / star2;
            yield return null;
        }

        // The second icon is not set to 0 here, unlike the first.
        _totalStar = 1;
    }
}
