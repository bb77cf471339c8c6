/*
 * Shows whether the Normal, Hard and VeryHard modes are unlocked, comparing the star total passed
 * to Init with the thresholds on the StarControl singleton. When a mode's threshold is reached,
 * its lock object is hidden. Otherwise its label shows progress, such as 45/80.
 */
using TMPro;
using UnityEngine;

public class StarLockUI : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _normalStars = default;
    [SerializeField]
    private GameObject _normalLock = default;
    [SerializeField]
    private TextMeshProUGUI _hardStars = default;
    [SerializeField]
    private GameObject _hardLock = default;
    [SerializeField]
    private TextMeshProUGUI _veryHardStars = default;
    [SerializeField]
    private GameObject _veryHardLock = default;

    private StarControl _starControl;

    public void Init(int totalStars)
    {
        _starControl = StarControl.Instance;
        // Uses >=, so a total of exactly 80 against a threshold of 80 unlocks the mode; an
        // unlocked mode's label text is left as it is.
        if (totalStars >= _starControl.NormalLockStars)
        {
            _normalLock.SetActive(false);
        }
        else
        {
            _normalStars.text = $"{totalStars}/{_starControl.NormalLockStars}";
        }

        if (totalStars >= _starControl.HardLockStars)
        {
            _hardLock.SetActive(false);
        }
        else
        {
            _hardStars.text = $"{totalStars}/{_starControl.HardLockStars}";
        }

        if (totalStars >= _starControl.VeryHardLockStars)
        {
            _veryHardLock.SetActive(false);
        }
        else
        {
            _veryHardStars.text = $"{totalStars}/{_starControl.VeryHardLockStars}";
        }
    }
}
