/*
 * Gives each subclass one shared instance. Instance falls back to a scene search when unset, and
 * Awake destroys the game object of any second copy.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour
    where T: Singleton<T>
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
            
        }
    }

    protected virtual void Awake()
    {
        // The search may already return this object, so only a different stored instance triggers
        // destruction.
        if (Instance == null)
        {
            instance = (T)this;
        } else if (instance != this)
        {
            Destroy(gameObject);
        }
    }
}
