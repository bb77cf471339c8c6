/*
 * Grid cell holding an inspector-set sprite renderer and a read-write used flag.
 */
using UnityEngine;

public class Node : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _sprite;
    [SerializeField] private bool _isUsed;

    public bool IsUsed
    {
        get => _isUsed;
        set => _isUsed = value;
    }
    public SpriteRenderer Sprite => _sprite;
}
