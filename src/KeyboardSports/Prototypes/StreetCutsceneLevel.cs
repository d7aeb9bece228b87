/*
 * Plays a short opening cutscene as a level stage. Initialize preloads both playlists, turns off
 * key highlighting and calls FadeKeys. GameSequence then starts the intro music and blinks the
 * LEDs for exit keys. It plays the landing animation with the player hidden and leaves through the
 * first connection once the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace KeyboardSports.Prototypes
{
    public class StreetCutsceneLevel : StagesLevel
    {
        [SerializeField]
        private string introMusic;
        [SerializeField]
        private string crossingMusic;
        [SerializeField]
        private string introToCrossingTransition;
        
        [SerializeField]
        private AudioClip sfxOnMadrassHit;
        [SerializeField]
        private KeyboardLed ledControl;

        [SerializeField]
        private Animation landing;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);

            StartCoroutine(_keyboardVisualizer.FadeKeys(0, 0, 0));
            _keyboardVisualizer.shouldShowHighlight = false;
            
            AudioManager.Instance.LoadPlaylistFromName(introMusic);
            AudioManager.Instance.LoadPlaylistFromName(crossingMusic);
        }
        
        protected override IEnumerator GameSequence()
        {
            yield return null;
            
            AudioManager.Instance.StartPlaylistFromName(introMusic);

            CameraFader.Instance.SetBlack(false, instant: true);

            _player.IgnoreInput = false;
            foreach (var connection in _connections)
            {
                // Connections with no exit key set have no LED to blink.
                if (connection.ExitKey != KeyCode.None)
                {
                    ledControl.BlinkOn(connection.ExitVisualKey.key);
                }
            }
            
            _player.gameObject.SetActive(false);

            landing.Play();
            
            // The hit sound comes 0.5 s into the landing animation.
            yield return new WaitForSeconds(0.5f);
            
            AudioManager.Instance.voices.Play(sfxOnMadrassHit, s =>
            {
                // spatialBlend 0 plays the clip as 2D, with no positional falloff.
                s.spatialBlend = 0;
                s.volume = 0.45f;
                s.pitch = 1f;
            });
            
            // The player stays hidden until the animation finishes and then replaces the landing
            // object.
            yield return new WaitUntil(() => !landing.isPlaying);
            
            landing.gameObject.SetActive(false);
            
            _player.gameObject.SetActive(true);
            
            StartCoroutine(TransitionOut(_connections[0]));
        }

        public override void RestartCleanup()
        {
            
        }
    }
}
