/*
 * Generic lazy singleton. The first Instance read reuses an existing T in the scene or else
 * creates a new GameObject carrying T. Later reads return the cached reference.
 */
using UnityEngine;

public class KeyboardSportsSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();

                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    obj.name = "Instantiated_Object";
                    instance = obj.AddComponent<T>();
                }
            }

            return instance;
        }
    }
}
