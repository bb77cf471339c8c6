using UnityEngine;

/// <summary>
/// Base of a component placed once in a scene: its Awake makes it Instance. Nothing is kept across
/// scenes, so each scene that uses T holds its own, and the latest Awake wins.
/// </summary>
public class ManualSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    //************************************** PUBLIC PROPERTIES **************************************//
    public static T Instance { get; private set; }

    //************************************** UNITY METHODS ******************************************//
    /// <summary>
    /// Subclasses that need their own Awake override this and call base.Awake() first.
    /// </summary>
    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
