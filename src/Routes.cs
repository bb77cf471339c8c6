/*
 * A draggable piece that tweens between its starting position and grid cells. Its sprites' sorting
 * order is raised while it is moved and lowered when a tween ends. Start caches the start position
 * and the sprites, so Reset and the layer methods rely on Start having run.
 */
using UnityEngine;

public class Routes : MonoBehaviour
{
    [SerializeField]
    private Rules[] _rules;
    public Rules[] Rules { get { return _rules; } }

    [SerializeField]
    private Color _color;
    public Color NodeColor {
        get
        {
            return _color;
        }
        set
        {
            _color = value;

            // The setter repaints only this object's own SpriteRenderer, and the child sprites
            // keep their colors.
            GetComponent<SpriteRenderer>().color = _color;
        }
    }

    [HideInInspector]
    public bool IsActive = true;

    private SpriteRenderer[] _sprites;

    private Vector3 _startPos;

    private int _placeID;
    private int _resetID;

    public Vector3 HintPos;

    [HideInInspector]
    public Node[] CacheNodes;

    private void Start()
    {
        _startPos = transform.position;

        _sprites = GetComponentsInChildren<SpriteRenderer>();
    }

    public void Place(int x, int y)
    {
        // Cancelling the previous tween stops two moves from fighting over the position when Place
        // is called again quickly.
        LeanTween.cancel(_placeID);

        _placeID = LeanTween.move(gameObject, new Vector2(x, y), 0.1f).setOnComplete(DecreaseLayer).id;
    }

    public void Reset()
    {
        LeanTween.cancel(_resetID);

        _resetID = LeanTween.move(gameObject, _startPos, 0.2f).setOnComplete(DecreaseLayer).id;
    }

    public void IncreaseLayer()
    {
        for (int i = 0; i < _sprites.Length; i++)
            _sprites[i].sortingOrder = i + 2;
    }

    public void DecreaseLayer()
    {
        for (int i = 0; i < _sprites.Length; i++)
            _sprites[i].sortingOrder = i;
    }

    public void SetActiveColor(bool active)
    {
        IsActive = active;

        LeanTween.color(gameObject, active ? _color : new Color(0, 0, 0, .5f), 0.1f);
    }
}
