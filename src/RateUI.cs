/*
 * A rating prompt panel. Rate opens a store page and sets a flag. When the app regains focus with
 * that flag set, the panel closes and grants hints.
 */
using UnityEngine;

public class RateUI : MonoBehaviour
{
    [SerializeField]
    private GameObject _getHint;

    private bool _rating;
    
    private void OnEnable()
    {
        _getHint.SetActive(PlayerPrefs.GetInt("Rated") < 1);
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus && _rating)
        {
            _rating = false;

            gameObject.SetActive(false);

            // The "Rated" check makes the 5-hint reward one-time, so later ratings only close the
            // panel.
            if (PlayerPrefs.GetInt("Rated") < 1)
            {
                PlayerPrefs.SetInt("Rated", 1);

                HintControl.Instance.AddHint(5);
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Rate()
    {
        _rating = true;

        PlayerPrefs.SetInt("RatedLv20", 1);
        
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.flow.color.route");
    }
}
