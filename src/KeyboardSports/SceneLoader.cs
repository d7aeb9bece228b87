/*
 * Loads the build index set in NextScene. If an audio manager exists, all its playlists are first
 * faded out over 0.05 s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


namespace KeyboardSports
{
    public class SceneLoader : MonoBehaviour
    {
        public int NextScene;
        public bool PressEscToLoadNext = true;

        public void LoadNext()
        {
            if (AudioManager.Instance)
            {
                float fadeOutTime = 0.05f;
                AudioManager.Instance.StopAllPlaylists(fadeOutTime);
            }

            SceneManager.LoadScene(NextScene);
        }
    }
}
