/*
 * Base for scene scripts. Loader hands each level the shared Keyboard. NextLevel advances to the
 * next build index; it stops keyboard listening, stops the keyboard before the PreviewEnd scene,
 * and skips calibration when that is disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace KeyboardSports
{
    public abstract class Level : MonoBehaviour
    {
        public virtual void Initialize(Keyboard keyboard)
        {
        }

        public void NextLevel()
        {
            var loader = FindObjectOfType<Loader>();
            loader.Keyboard.SetListening(false);

            var sceneIndex = SceneManager.GetActiveScene().buildIndex + 1;

            // other stuff does not apply to last scene
            if (sceneIndex == (int) SRScenes.PreviewEnd)
            {
                loader.Keyboard.Stop();
            }

            if (Settings.Instance.disableCalibration && sceneIndex == (int) SRScenes._5_Calibration)
                sceneIndex++;

            // Past the last build scene, nothing loads.
            if (SceneManager.sceneCountInBuildSettings > sceneIndex)
            {
                SceneManager.LoadScene(sceneIndex);
            }
        }
    }
}
