/*
 * Toggle button for either music or sound effects, chosen by _isButtonMusic. Switch flips that
 * setting on AudioController, and the sprite follows through the controller's change event,
 * subscribed in Start, which also applies the current state once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButtonUI : MonoBehaviour
{
	//***************************************** PRIVATE PROPERTIES **************************************//
    [SerializeField] private bool _isButtonMusic;
	[SerializeField] private Image _buttonImage;
	[SerializeField] private Sprite _spriteOn; 
	[SerializeField] private Sprite _spriteOff;
	private AudioController _audio;

	//**************************************** PUBLIC METHODS ******************************************//
	public void Switch()
    {
        // Start must have run first, because _audio is assigned only there.
        if(_isButtonMusic)
        {
            _audio.SwitchMusic();
        }
        else
        {
            _audio.SwitchSfx();
        }
    }

	//******************************************* UNITY START ******************************************//
	private void Start()
    {
		_audio = AudioController.Instance;

        if (_isButtonMusic)
        {
			_audio.OnMusicChange += RefreshButton;
			RefreshButton(_audio.IsMusicOn);
        }
        else
        {
			_audio.OnSoundChange += RefreshButton;
			RefreshButton(_audio.IsSfxOn);
        }
    }

	//************************************* PRIVATE METHODS **********************************************//
	private void RefreshButton(bool isOn)
    {
        // Receives the new on/off state from the event and shows _spriteOn or _spriteOff to match.
        if (_isButtonMusic)
        {
			_buttonImage.sprite = isOn ? _spriteOn : _spriteOff;
        }
        else
        {
			_buttonImage.sprite = isOn ? _spriteOn : _spriteOff;
        }
	}
}
