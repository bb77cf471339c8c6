/*
 * Fills star images and plays their particle effects and sounds, staggering later stars with
 * LeanTween timers.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarCompleteUI : MonoBehaviour
{
    [SerializeField] private Image[] _starComplete;
    [SerializeField] private ParticleSystem[] _starEffect;

    public void ResetStars()
    {
        // Only the first three images are cleared, so both arrays need at least three entries.
        _starComplete[0].fillAmount = 0;
        _starComplete[1].fillAmount = 0;
        _starComplete[2].fillAmount = 0;
    }

    public void ShowStars(int totalStar)
    {
        // The first star shows for any totalStar, even 0. Example: totalStar 2 shows stars 0 and
        // 1.
        _starComplete[0].fillAmount = 1;
        _starEffect[0].Play();
        AudioController.Instance.PlayStars(0);

        if(totalStar > 1)
        {
            // A tween from 0 to 0 serves only as a 0.4-second timer; the third star waits 0.8
            // seconds, so the stars appear in order.
            LeanTween.value(0, 0, 0.4f).setOnComplete(() => {
                _starComplete[1].fillAmount = 1;
                _starEffect[1].Play();
                AudioController.Instance.PlayStars(1);
            });
        }
        if (totalStar > 2)
        {
            LeanTween.value(0, 0, 0.8f).setOnComplete(() => {
                _starComplete[2].fillAmount = 1;
                _starEffect[2].Play();
                AudioController.Instance.PlayStars(2);
            });
        }
    }
}
