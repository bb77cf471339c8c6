using UnityEngine;

/// <summary>
/// Plays the sound effects and keeps the music and sound switches. Each switch is saved in
/// PlayerPrefs (1 on, 0 off, on when never set) and mutes its own AudioSource.
/// </summary>
public class AudioController : ManualSingleton<AudioController>
{
    //************************************** PRIVATE PROPERTIES **************************************//
    [SerializeField] private AudioSource _music;
    [SerializeField] private AudioSource _sfx;
    [SerializeField] private AudioClip _click;
    [SerializeField] private AudioClip _place;
    [SerializeField] private AudioClip _replace;
    [SerializeField] private AudioClip _complete;
    [SerializeField] private AudioClip[] _stars;
    private const string MUSIC = "Music";
    private const string SFX = "Sfx";

    //************************************** PUBLIC PROPERTIES ***************************************//
    /// <summary>
    /// Raised by the switches with the new state.
    /// </summary>
    public event System.Action<bool> OnMusicChange;
    public event System.Action<bool> OnSoundChange;

    public bool IsMusicOn => PlayerPrefs.GetInt(MUSIC, 1) == 1;
    public bool IsSfxOn => PlayerPrefs.GetInt(SFX, 1) == 1;

    //************************************** UNITY METHODS ******************************************//
    protected override void Awake()
    {
        base.Awake();
        _music.mute = !IsMusicOn;
        _sfx.mute = !IsSfxOn;
    }

    //**************************************** PUBLIC METHODS ***************************************//
    public void SwitchMusic()
    {
        var isOn = !IsMusicOn;
        PlayerPrefs.SetInt(MUSIC, isOn ? 1 : 0);
        _music.mute = !isOn;
        OnMusicChange?.Invoke(isOn);
    }

    public void SwitchSfx()
    {
        var isOn = !IsSfxOn;
        PlayerPrefs.SetInt(SFX, isOn ? 1 : 0);
        _sfx.mute = !isOn;
        OnSoundChange?.Invoke(isOn);
    }

    public void PlayClick() => _sfx.PlayOneShot(_click);

    public void PlayPlace() => _sfx.PlayOneShot(_place);

    public void PlayReplace() => _sfx.PlayOneShot(_replace);

    public void PlayComplete() => _sfx.PlayOneShot(_complete);

    /// <summary>
    /// index is the star shown, 0 to 2.
    /// </summary>
    public void PlayStars(int index) => _sfx.PlayOneShot(_stars[index]);
}
