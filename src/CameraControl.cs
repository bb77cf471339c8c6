using UnityEngine;

/// <summary>
/// Sits on the camera; each level places it over its grid and sets how much it shows.
/// </summary>
public class CameraControl : ManualSingleton<CameraControl>
{
    //**************************************** PUBLIC METHODS ****************************************//
    public void SetPotition(Vector3 position)
    {
        transform.position = position;
    }

    /// <summary>
    /// size is the orthographic half height in world units.
    /// </summary>
    public void SetView(float size)
    {
        GetComponent<Camera>().orthographicSize = size;
    }
}
