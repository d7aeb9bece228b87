using UnityEngine;
using KeyboardSports;

public class DontDestroyOnLoad : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Object survives scene loads only when the game URL is shown; otherwise it is removed.
        if (Settings.Instance.showGameUrl)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
