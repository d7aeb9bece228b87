/*
 * Level setup for the zero-gravity prototype. Initialize prepares the keyboard visualizer, hands
 * it to the player with input enabled, and starts a sequence that clears the screen fader after
 * one frame. Restart hides the player body, closes the fader around it and reloads the active
 * scene after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace KeyboardSports.Prototypes
{
public class ZeroGLevel : Level
{
    [SerializeField] private KeyboardVisualizer keyboardVisualizer = null;
    [SerializeField] private Player2D player = null;

    [SerializeField] private GameObject playerBody = null;
    [SerializeField] private float reloadSceneDelay = 0.65f;

    public override void Initialize(Keyboard keyboard)
    {
        keyboardVisualizer.Initialize(keyboard, true);
        player.Initialize(keyboardVisualizer, KeyCode.None);
        player.IgnoreInput = false;
        StartCoroutine(GameSequence());
    }

    IEnumerator GameSequence()
    {
        yield return null;
        CameraFader.Instance.SetBlack(black: false, instant: true);

        var key = null as Keyboard.Key;
        keyboardVisualizer.keyboard.OnKeyDown += (k) => key = k;
        yield break;
    }

    public void Restart() {
        // This also cancels a pending restart, so a second call starts the delay over.
        StopAllCoroutines();
        playerBody.SetActive(false);
        StartCoroutine(RestartAfter(reloadSceneDelay));
    }

    IEnumerator RestartAfter(float delay) {
        CameraFader.Instance.CloseCircle(playerBody.transform, reloadSceneDelay);
        yield return new WaitForSeconds(delay);
        // Reloading by the active scene's name restarts the current level from scratch.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
}
