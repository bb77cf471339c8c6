public class HintControl : ManualSingleton<HintControl> {
    [UnityEngine.SerializeField]
    private int _maxHint = 5;
    [UnityEngine.SerializeField]
    private int _limitHint = 99;
    [UnityEngine.SerializeField]
    private int _minutePerHint = 5;
    private HintControl.HintData _data;
    private UnityEngine.Coroutine _timeCount;
    private UnityEngine.WaitForSeconds _seconds;
    private string _hintTime;
    private int _notification = -1;
    private int _current = 4;
    public const string MAX = "满时";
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
    public System.Action<int> OnValueChange;
    private static string SavePath {
        get {
            return System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "Hint.dat");
        }
    }
    private void OnEnable() {
        this._seconds = new UnityEngine.WaitForSeconds(1f);
        if (System.IO.File.Exists(HintControl.SavePath)) {
            this._data = this.LoadData();
        } else {
            this.ResetClaimTime();
        }
        if (this._data.HintCount < this._maxHint) {
            this.ConvertHint();
        }
        this.StartCountdown();
    }
    private void OnDisable() {
        this.SaveData();
    }
    private void ConvertHint() {
        UnityEngine.Debug.Log((object)"enter HintControl;ConvertHint job....");
        if (this._data.HintCount < this._maxHint) {
            System.TimeSpan lhs = this._data.HintDt - System.DateTime.Now;
            if (lhs.TotalMinutes < 0.0) {
                ++this._data.HintCount;
                this._data.HintDt = this._data.HintDt.AddMinutes((double) this._minutePerHint);
                this.SaveData();
                this.PostNoti();
            }
        }
    }
    private void PostNoti() {
        if (this.OnValueChange != null) {
            this.OnValueChange(this.HintCount);
        }
        if (this._data.HintCount < this._maxHint) {
            ManualSingleton<Notification>.Instance.NotiHint(this._data.HintDt.AddMinutes((double) (this._minutePerHint * (this._maxHint - (this._data.HintCount + 1)))));
        } else {
            ManualSingleton<Notification>.Instance.CancelHint();
        }
    }
    public void AddHint(int count = 1) {
        if (this._data.HintCount >= this._limitHint) {
            return;
        }
        this._data.HintCount += count;
        this.SaveData();
        this.PostNoti();
        this.StartCountdown();
    }
    public bool AddToMax(int count = 2) {
        int num = this.HintCount + count;
        if (num < this._maxHint) {
            this._data.HintCount = num;
        } else {
            this._data.HintCount = this._maxHint;
        }
        this.SaveData();
        this.PostNoti();
        this.StartCountdown();
        return num >= this._maxHint;
    }
    public bool UseHint() {
        UnityEngine.Debug.Log((object) "enter HintControl:UseHint job....");
        MyAdsManager.Instance.ShowRewardVideoAds(eMyAdsTypes.VIDEO, "VIDEO");
        if (this._data.HintCount <= 0) {
            return false;
        }
        if (this._data.HintCount == this._maxHint) {
            this._data.HintDt = System.DateTime.Now.AddMinutes((double) this._minutePerHint);
        }
        --this._data.HintCount;
        this.SaveData();
        this.PostNoti();
        this.StartCountdown();
        return true;
    }
    private void StartCountdown() {
        if (this._timeCount != null) {
            this.StopCoroutine(this._timeCount);
        }
        this._timeCount = this.StartCoroutine(this.TimeCountDown());
    }
    private System.Collections.IEnumerator TimeCountDown() {
        HintControl hintControl = this;
        UnityEngine.Debug.Log((object) "enter HintControl:TimeCountDown job.....");
        while (hintControl._data.HintCount < hintControl._maxHint) {
            System.TimeSpan timeSpan = hintControl._data.HintDt - System.DateTime.Now;
            hintControl._hintTime = timeSpan.Minutes.ToString() + ":" + timeSpan.Seconds.ToString();
            if (timeSpan.TotalSeconds <= 0.0) {
                hintControl.ConvertHint();
            }
            yield return (object) hintControl._seconds;
        }
        if (hintControl._notification != -1) {
            Assets.SimpleAndroidNotifications.NotificationManager.Cancel(hintControl._notification);
        }
        hintControl._hintTime = "满时";
    }
    private void ResetClaimTime() {
        this._data = new HintControl.HintData(this._maxHint, System.DateTime.Now);
        this.SaveData();
    }
    private HintControl.HintData LoadData() {
        try {
            using (System.IO.BinaryReader reader = new System.IO.BinaryReader(System.IO.File.Open(HintControl.SavePath, System.IO.FileMode.Open))) {
                if (reader.ReadString() == HintControl.SaveFormat) {
                    int count = reader.ReadInt32();
                    System.DateTime dt = System.DateTime.FromBinary(reader.ReadInt64());
                    return new HintControl.HintData(count, dt);
                }
            }
        } catch (System.Exception) {
        }
        return new HintControl.HintData(this._maxHint, System.DateTime.Now);
    }
    private void SaveData() {
        using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(System.IO.File.Create(HintControl.SavePath))) {
            writer.Write(HintControl.SaveFormat);
            writer.Write(this._data.HintCount);
            writer.Write(this._data.HintDt.ToBinary());
        }
    }
    [System.Serializable]
    public class HintData {
        public int HintCount;
        public System.DateTime HintDt;

        public HintData(int count, System.DateTime dt) {
            this.HintCount = count;
            this.HintDt = dt;
        }
    }
}
