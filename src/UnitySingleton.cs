using UnityEngine;

/// <summary>
/// One instance per scene: Instance finds the object in the scene or makes one.
/// </summary>
public class UnitySingleton<T> : MonoBehaviour where T : UnitySingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        _instance = (T)this;
        Init();
    }

    /// <summary>
    /// Set-up of a subclass, run from Awake.
    /// </summary>
    public virtual void Init()
    {
    }
}
