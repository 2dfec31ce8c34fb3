using UnityEngine;

/// <summary>
/// Gives a subclass a static Instance that looks up the first scene object of type T when needed
/// and caches it, looking it up again once the cached object is destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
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

        private set
        {
            instance = value;
        }
    }
}
