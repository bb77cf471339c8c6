/*
 * Keeps a count of hints that refills by one every _minutePerHint minutes up to _maxHint, and
 * saves the count and the next refill time to a binary file. OnEnable loads or creates that state
 * and starts a coroutine that runs once per second. It updates the countdown text and calls
 * ConvertHint when the refill time passes, and it ends when the count reaches the cap. Every
 * change (AddHint, AddToMax, UseHint or a refill) saves the file, raises OnValueChange,
 * reschedules the local notification through PostNoti and restarts the countdown.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class HintControl : ManualSingleton<HintControl> {
    [SerializeField]
    private int _maxHint = 5;
    /// <summary>
    /// AddHint does nothing once the count is already at or above this value.
    /// </summary>
    [SerializeField]
    private int _limitHint = 99;
    [SerializeField]
    private int _minutePerHint = 5;
    private HintData _data;
    private Coroutine _timeCount;
    private WaitForSeconds _seconds;
    private string _hintTime;
    private int _notification = -1;
    private int _current = 4;
    public const string MAX = "满时";
    /// <summary>
    /// Header written first in the save file; LoadData ignores any file whose header differs.
    /// </summary>
    private const string SaveFormat = "HintData1";
    public int HintCount {
        get {
            return _data.HintCount;
        }
    }
    public string HintTime {
        get {
            return _hintTime;
        }
    }
    public Action<int> OnValueChange;
    private static string SavePath {
        get {
            return Path.Combine(Application.persistentDataPath, "Hint.dat");
        }
    }
    private void OnEnable() {
        _seconds = new WaitForSeconds(1f);
        if (File.Exists(SavePath)) {
            _data = LoadData();
        } else {
            ResetClaimTime();
        }
        // A first run starts full, so only loaded state can need a refill credited here.
        if (_data.HintCount < _maxHint) {
            ConvertHint();
        }
        StartCountdown();
    }
    private void OnDisable() {
        SaveData();
    }
    private void ConvertHint() {
        Debug.Log("enter HintControl;ConvertHint job....");
        if (_data.HintCount < _maxHint) {
            // HintDt advances from its old value, not from now. Intervals missed while the game
            // was closed are therefore still owed, and the countdown coroutine pays them back one
            // per second.
            TimeSpan timeLeft = _data.HintDt - DateTime.Now;
            if (timeLeft.TotalMinutes < 0.0) {
                ++_data.HintCount;
                _data.HintDt = _data.HintDt.AddMinutes(_minutePerHint);
                SaveData();
                PostNoti();
            }
        }
    }
    private void PostNoti() {
        if (OnValueChange != null) {
            OnValueChange(HintCount);
        }
        // The cap is reached when the next hint arrives at HintDt and each further hint comes
        // _minutePerHint later. With _maxHint 5, count 3 and 5 minutes, the notification is set
        // for HintDt + 5 * (5 - 4), one interval after the next refill.
        if (_data.HintCount < _maxHint) {
            Notification.Instance.NotiHint(_data.HintDt.AddMinutes(_minutePerHint * (_maxHint - (_data.HintCount + 1))));
        } else {
            Notification.Instance.CancelHint();
        }
    }
    public void AddHint(int count = 1) {
        // The check comes before adding, so rewarded or bought hints can lift the count above
        // _maxHint; the countdown loop then ends at once.
        if (_data.HintCount >= _limitHint) {
            return;
        }
        _data.HintCount += count;
        SaveData();
        PostNoti();
        StartCountdown();
    }
    public bool AddToMax(int count = 2) {
        // Clamps to _maxHint and reports whether the request reached it: a count of 4 plus 2 gives
        // a total of 6, stores 5 and returns true.
        int total = HintCount + count;
        if (total < _maxHint) {
            _data.HintCount = total;
        } else {
            _data.HintCount = _maxHint;
        }
        SaveData();
        PostNoti();
        StartCountdown();
        return total >= _maxHint;
    }
    public bool UseHint() {
        Debug.Log("enter HintControl:UseHint job....");
        MyAdsManager.Instance.ShowRewardVideoAds(eMyAdsTypes.VIDEO, "VIDEO");
        if (_data.HintCount <= 0) {
            return false;
        }
        // At the cap no refill was scheduled, so the clock starts now; below the cap the pending
        // refill time is kept.
        if (_data.HintCount == _maxHint) {
            _data.HintDt = DateTime.Now.AddMinutes(_minutePerHint);
        }
        --_data.HintCount;
        SaveData();
        PostNoti();
        StartCountdown();
        return true;
    }
    private void StartCountdown() {
        // Only one countdown runs; the old one is stopped so that two loops never convert hints
        // together.
        if (_timeCount != null) {
            StopCoroutine(_timeCount);
        }
        _timeCount = StartCoroutine(TimeCountDown());
    }
    private IEnumerator TimeCountDown() {
        Debug.Log("enter HintControl:TimeCountDown job.....");
        while (_data.HintCount < _maxHint) {
            TimeSpan timeSpan = _data.HintDt - DateTime.Now;
            // Minutes and seconds are joined without padding, so 4 minutes 5 seconds shows as 4:5;
            // hours are dropped.
            _hintTime = timeSpan.Minutes.ToString() + ":" + timeSpan.Seconds.ToString();
            if (timeSpan.TotalSeconds <= 0.0) {
                ConvertHint();
            }
            yield return _seconds;
        }
        if (_notification != -1) {
            Assets.SimpleAndroidNotifications.NotificationManager.Cancel(_notification);
        }
        _hintTime = MAX;
    }
    private void ResetClaimTime() {
        // With no save file the player starts with a full count.
        _data = new HintData(_maxHint, DateTime.Now);
        SaveData();
    }
    private HintData LoadData() {
        try {
            using (BinaryReader reader = new BinaryReader(File.Open(SavePath, FileMode.Open))) {
                // Fields are read in the order SaveData writes them: header, count, then the
                // DateTime in ToBinary form. A wrong header, a short file or any read error falls
                // back to a full count at the current time, which is saved only on the next
                // change.
                if (reader.ReadString() == SaveFormat) {
                    int count = reader.ReadInt32();
                    DateTime dt = DateTime.FromBinary(reader.ReadInt64());
                    return new HintData(count, dt);
                }
            }
        } catch (Exception) {
        }
        return new HintData(_maxHint, DateTime.Now);
    }
    private void SaveData() {
        // File.Create replaces the whole file on every save.
        using (BinaryWriter writer = new BinaryWriter(File.Create(SavePath))) {
            writer.Write(SaveFormat);
            writer.Write(_data.HintCount);
            writer.Write(_data.HintDt.ToBinary());
        }
    }
    [Serializable]
    public class HintData {
        public int HintCount;
        public DateTime HintDt;

        public HintData(int count, DateTime dt) {
            HintCount = count;
            HintDt = dt;
        }
    }
}
