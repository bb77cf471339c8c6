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
        base.gameObject.name = (base.transform.GetSiblingIndex() + 1).ToString();
        _level.text = base.gameObject.name;
    }

    public void Unlock(int star) {
        _child.SetActive(value: true);
        for (int i = 0; i < star; i++) {
            _stars[i].fillAmount = 1f;
        }
    }

    public void SetCurrentLevel() {
        _child.SetActive(value: true);
        _go.SetActive(value: true);
        _go.transform.Find("Go").GetComponent<TextMeshProUGUI>().text = "继续";
    }

    public void SelectLevel() {
        StarControl.Instance.PlayLevel(_mode, base.transform.GetSiblingIndex());
    }
}
