/*
 * A level-select button whose sibling index gives both the level number it shows and the index
 * passed to StarControl.PlayLevel with its mode. Unlock reveals it with earned stars, and
 * SetCurrentLevel also shows the current-level marker.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonUI : MonoBehaviour {
    [SerializeField]
    private EMode _mode;

    [SerializeField]
    private GameObject _child;

    [SerializeField]
    private GameObject _go;

    [SerializeField]
    private TextMeshProUGUI _level;

    [SerializeField]
    private Image[] _stars;

    private void OnValidate() {
        if (_level == null) {
            _level = GetComponentInChildren<TextMeshProUGUI>();
        }
        // Names the button from its position, so index 0 shows 1.
        gameObject.name = (transform.GetSiblingIndex() + 1).ToString();
        _level.text = gameObject.name;
    }

    public void Unlock(int star) {
        _child.SetActive(true);
        // Fills the first star images; star must not exceed _stars.Length.
        for (int i = 0; i < star; i++) {
            _stars[i].fillAmount = 1f;
        }
    }

    public void SetCurrentLevel() {
        _child.SetActive(true);
        _go.SetActive(true);
        _go.transform.Find("Go").GetComponent<TextMeshProUGUI>().text = "继续";
    }

    public void SelectLevel() {
        // Passes the zero-based index, one less than the shown number.
        StarControl.Instance.PlayLevel(_mode, transform.GetSiblingIndex());
    }
}
