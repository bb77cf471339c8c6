using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the colours of a level: the colour of an empty cell and the palette the routes take
/// theirs from.
/// </summary>
public class ColorControl : ManualSingleton<ColorControl>
{
    //************************************** PRIVATE PROPERTIES **************************************//
    [SerializeField] private Color _nodeEmpty = Color.white;
    [SerializeField] private Color[] _colors;

    //************************************** PUBLIC PROPERTIES ***************************************//
    public Color NodeEmpty => _nodeEmpty;

    //**************************************** PUBLIC METHODS ****************************************//
    /// <summary>
    /// count colours picked at random from the palette, none twice until the palette is used up;
    /// past that the palette is dealt again.
    /// </summary>
    public Color[] GetColors(int count)
    {
        var colors = new Color[count];
        var left = new List<Color>();

        for (int i = 0; i < count; i++)
        {
            if (left.Count == 0)
            {
                left.AddRange(_colors);
            }

            int index = Random.Range(0, left.Count);
            colors[i] = left[index];
            left.RemoveAt(index);
        }

        return colors;
    }
}
