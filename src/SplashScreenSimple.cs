/*
 * Plays one of two splash sequences as a Start coroutine, chosen by useHumbleOriginal, and then
 * loads the title scene. The movie renderer is hidden first, and music starts only if the global
 * settings allow it. Start waits for the chosen coroutine to finish, so the scene load comes after
 * its last wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using KeyboardSports;

public class SplashScreenSimple : MonoBehaviour
{
	[SerializeField]
	string playlist;
    
	[SerializeField]
	SpriteRenderer solteriaRend;

    [SerializeField]
    Renderer humbleOriginal;

    [SerializeField]
    SpriteRenderer humbleRend;
    
    [SerializeField]
    string sceneToLoad;

    [SerializeField]
    float hideSolteriaAfter = 1;

    [SerializeField]
    bool useHumbleOriginal = true;

    [SerializeField]
    float hideHumblePresentsAfter = 1;

    IEnumerator Start()
	{
        humbleOriginal.enabled = false;
        if (Settings.Instance.startMusicInSplash)
        {
		    AudioManager.Instance.StartPlaylistFromName(playlist); 
        }
        
		if(useHumbleOriginal)
        {
			yield return StartCoroutine(HumbleOriginalSplash());
		}
        else
        {
			yield return StartCoroutine(HumblePresentsSplash());
        }

        SceneManager.LoadScene((int)SRScenes._0_Title, LoadSceneMode.Single);
    }

    /// <summary>
    /// Waits 1.5 s, shows the movie, and plays it with muted audio at 1.3 times speed. The first
    /// sprite is hidden almost at once, and the coroutine then waits out the rest of the movie: a
    /// 13 s movie takes 13 / 1.3 − 0.0125 ≈ 9.99 s more.
    /// </summary>
    IEnumerator HumbleOriginalSplash()
    {
        yield return new WaitForSeconds(1.5f);
        humbleOriginal.enabled = true;
        var mt = (MovieTexture) humbleOriginal.material.mainTexture;

        // Without a movie texture, only the sprite is hidden, and the scene loads right
        // afterwards.
        if(mt != null) {
            var myAudioSource = GetComponent<AudioSource>();

            float speed = 1.3f;

            myAudioSource.volume = 0;
			myAudioSource.clip = mt.audioClip;
            myAudioSource.pitch = speed;
            

			mt.Play();
			myAudioSource.Play();


            float hideSolteriaAfter = 0.0125f;
			yield return new WaitForSeconds(hideSolteriaAfter);
			solteriaRend.gameObject.SetActive(false);

            float waiUntilSwitchScene = mt.duration * (1f/speed) - hideSolteriaAfter;
            yield return new WaitForSeconds(waiUntilSwitchScene);
        }
        else
        {
            float hideSolteriaAfter = 0.0125f;
            yield return new WaitForSeconds(hideSolteriaAfter);
            solteriaRend.gameObject.SetActive(false);
        }
            

    }

    /// <summary>
    /// Shows the first sprite after one second for hideSolteriaAfter seconds, then shows the second
    /// sprite and waits hideHumblePresentsAfter seconds before returning.
    /// </summary>
    IEnumerator HumblePresentsSplash()
    {
        solteriaRend.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);
        solteriaRend.gameObject.SetActive(true);
        yield return new WaitForSeconds(hideSolteriaAfter);
        solteriaRend.gameObject.SetActive(false);

        humbleRend.gameObject.SetActive(true);
        yield return new WaitForSeconds(hideHumblePresentsAfter);
        
    }
}
