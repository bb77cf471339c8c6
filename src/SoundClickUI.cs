/*
 * Adds a click listener in Awake so this object's Button plays the audio controller's click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundClickUI : MonoBehaviour
{
    //************************************** UNITY METHODS **************************************//
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioController.Instance.PlayClick();
        });
    }
}
