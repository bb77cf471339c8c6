/*
 * Shows the hint count and the refill countdown from HintControl, plays delayed prompt animations,
 * and turns button presses into hint use or a rewarded ad. Start subscribes to OnValueChange and
 * starts a one-second loop; OnDisable unsubscribes.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class HintUI : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI _value;

    [SerializeField]
    private TextMeshProUGUI _time;

    [SerializeField]
    private Animation _video;

    [SerializeField]
    private Animator _scale;

    private HintControl _control;

    private int _hintTime;

    private int _currentTime;

    private bool _canUseHint = true;

    private bool _turnOff;

    private bool _isScaleHint;

    private bool _isVideoEnable;

    private WaitForSeconds _second;

    private void Start() {
        _second = new WaitForSeconds(1f);
        _control = HintControl.Instance;
        _control.OnValueChange += OnHintValueChange;
        OnHintValueChange(_control.HintCount);
        StartCoroutine(HintRoutine());
    }

    private IEnumerator HintRoutine() {
        while (true) {
            // The loop ticks once per second. After about 20 seconds the scale animation starts
            // once. The video prompt plays once if a rewarded ad is loaded, no hints are left and
            // TurnOff has not been called.
            _currentTime++;
            _time.text = _control.HintTime;
            if (_currentTime > 20) {
                if (!_isScaleHint) {
                    _isScaleHint = true;
                    _scale.SetBool("Show", _isScaleHint);
                }
                if (!_turnOff && !_isVideoEnable && Admob.Instance.IsRewardLoaded() && _control.HintCount <= 0) {
                    _isVideoEnable = true;
                    _video.Play();
                }
            }
            yield return _second;
        }
    }

    private void OnDisable() {
        _control.OnValueChange -= OnHintValueChange;
    }

    private void OnHintValueChange(int hint) {
        _value.text = hint.ToString();
    }

    public void Completed() {
        _scale.SetBool("Show", false);
        _video.gameObject.SetActive(false);
    }

    public void TurnOff() {
        _turnOff = true;
        _video.gameObject.SetActive(false);
    }

    public void ShowReward() {
        Debug.Log("enter HintUI:ShowReward job....");
        bool isReward = false;
        _video.gameObject.SetActive(false);
        // Game time is frozen while the ad shows. The second callback restores it and grants 3
        // hints only if the first callback marked the reward as earned.
        Time.timeScale = 0f;
        Admob.Instance.ShowReward(delegate {
            isReward = true;
        }, delegate {
            Time.timeScale = 1f;
            if (isReward) {
                _control.AddHint(3);
            }
        });
    }

    public void UseHint() {
        _scale.SetBool("Show", false);
        if (!_canUseHint) {
            return;
        }
        // A one-second tween from 0 to 0 serves as a timer that re-enables the button, so taps
        // within that second are ignored.
        _canUseHint = false;
        if (_control.UseHint()) {
            ShowHint();
        }
        LeanTween.value(0f, 0f, 1f).setOnComplete((Action)delegate {
            _canUseHint = true;
        });
    }

    private void ShowHint() {
        // Counts the successful hints on this screen, so each call asks LevelControl for one more
        // hint than the last.
        _hintTime++;
        LevelControl.Instance.ShowHint(_hintTime);
    }
}
