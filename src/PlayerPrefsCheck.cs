/*
 * On Start, tests whether a PlayerPrefs key is present, or absent in the inverted mode. On a match
 * it deactivates or destroys its own GameObject, and otherwise leaves it as it is.
 */
using System;
using UnityEngine;

/// <summary>
/// Usefull to stage different animations for first time users
/// </summary>
public class PlayerPrefsCheck : MonoBehaviour
{
    [SerializeField] private string prefsKey;
    [SerializeField] private PrefsCheck prefsCheck;
    [SerializeField] private Actions actionToTake;


    void Start()
    {
        // Despite its name, hasKey holds whether the chosen condition matched, so with
        // DoesNotHaveKey it is true when the key is missing.
        bool hasKey = false;
        switch (prefsCheck)
        {
            case PrefsCheck.HasKey:
                hasKey = PlayerPrefs.HasKey(prefsKey);
                break;
            case PrefsCheck.DoesNotHaveKey:
                hasKey = !PlayerPrefs.HasKey(prefsKey);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (hasKey)
        {
            switch (actionToTake)
            {
                case Actions.SetInactive:
                    gameObject.SetActive(false);
                    break;
                case Actions.DestroyGameObject:
                    // Destroy takes effect at the end of the frame, whereas SetActive applies at
                    // once.
                    Destroy(gameObject);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    void Update()
    {
    }

    private enum Actions
    {
        SetInactive,
        DestroyGameObject
    }

    private enum PrefsCheck
    {
        HasKey,
        DoesNotHaveKey
    }
}
