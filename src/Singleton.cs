using UnityEngine;

/// <summary>
/// Be aware this will not prevent a non singleton constructor
/// such as `T myT = new T();`
/// To prevent that, add `protected T () {}` to your singleton class.
/// 
/// As a note, this is made as MonoBehaviour because we need Coroutines.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T instance;
    public static T Instance
    {
        get
        {
            // Lookup is lazy, on first access or after the instance is destroyed. The scene search
            // runs only then.
            if (instance == null)
            {
                T[] objs = FindObjectsOfType(typeof(T)) as T[];
                if (objs.Length > 0)
                {
                    // A single scene copy is adopted and its GameObject renamed to the type name.
                    if (objs.Length == 1)
                    {
                        instance = objs[0];
                        instance.gameObject.name = typeof(T).Name;
                        return instance;
                    }
                    Debug.LogError("Class " + typeof(T).Name + " exists multiple times in violation of singleton pattern. Destroying all copies");
                    // With duplicates every copy is destroyed and a fresh one is created below.
                    // Destroy is deferred to frame end, so the old copies linger briefly.
                    foreach (var obj in objs)
                    {
                        Destroy(obj.gameObject);
                    }
                }

                // Reached when no copy exists or duplicates were cleared. It creates a new
                // GameObject named after the type.
                var instanceObj = new GameObject(typeof(T).Name, typeof(T));
                instance = instanceObj.GetComponent<T>();
            }
            return instance;
        }
        set
        {
            // Replaces the cached instance with no checks. Null forces a fresh lookup on next
            // access.
            instance = value;
        }
    }
}
