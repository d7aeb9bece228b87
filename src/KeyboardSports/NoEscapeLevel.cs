/*
 * Runs the opening level. Initialize fades to black, restores progress from PlayerPrefs, wires up
 * the keyboard, bow player and spawner, and starts GameSequence. That coroutine wakes the player,
 * plays either the full gong tutorial or a short retry prompt, and waits for the gong hits. It
 * then runs the wave spawner, and once spawning stops it clears progress and calls
 * preTowerLevel.RunGameSequence. A player death goes to PlayerKilledHandler, which logs analytics,
 * raises the stored death count and reloads the scene, so PlayerPrefs carry state across the
 * reload.
 */
using System.Collections;
using System.Collections.Generic;
using KeyboardSports.Waves;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

namespace KeyboardSports {
    /// <summary>
    /// NoEscapeLevel runs the gong intro and an enemy wave, restarting the scene
    /// when the player dies and handing over to the pre-tower part when the wave is done
    /// </summary>
    public class NoEscapeLevel : Level {
        private enum State {
            intro,
            didShoot,
            didHitTarget,
            Playing,
            dead
        }

        [SerializeField] private string      playlist;
        [SerializeField] private string      playlistAction;
        [SerializeField] private string      playlistCredits;
        [SerializeField] private string      transitionToAction;
        [SerializeField] private string      transitionFromAction;
        [SerializeField] private Transform   faceTransform;

        [SerializeField, Multiline] private string sayingIntro;
        [SerializeField, Multiline] private string sayingShoot;
        [SerializeField, Multiline] private string sayingHitTarget;
        [SerializeField, Multiline] private string sayingReady;
        [SerializeField, Multiline] private string sayingTryAgain;

        [SerializeField] public  Opponent            LavaOpponent;
        [SerializeField] public  List<AudioClip>     PlayerDeath;
        [SerializeField] public  AnimationCurve      CloseEyesCurve;
        [SerializeField] private IntroGong           gong;
        [SerializeField] private BowPlayer           player;
        Killable                                     kill;
        PlayerAnimator                               playerAnimator;
        PlayerMovement                               playerMovement;
        [SerializeField] private SpeechBubble        speech;
        Keyboard                                     keyboard;
        [SerializeField] private KeyboardVisualizer  keyboardVisualizer;
        public                   KeyboardGraph       graph;
        [SerializeField] private Waves.Spawner       spawner;
        [SerializeField] private Opponent            opponent;
        State                                        state;
        private Vector3                              playerDiedPosition;
        #pragma warning disable 0414
        private int                                  shootCount;
        #pragma warning restore 414
        
        /// <summary>
        /// The presence of this key, not its value, marks the intro as played. Initialize writes
        /// it, and it is removed when the wave finishes or the application quits.
        /// </summary>
        public static string playedIntroPref      = "KS_PlayedNoEscapeIntro";
        /// <summary>
        /// Stores the death count. It is written as deathCount + 1 on each death and reset to 0 on
        /// a fresh start.
        /// </summary>
        public static string noEscapeDeathsPref      = "KS_WaveGoal";

        public  bool          playedIntro = false;
        public  int           deathCount;
        public  PreTowerLevel preTowerLevel;
        
        
        public override void Initialize(Keyboard keyboard) {
            CameraFader.Instance.SetBlack(true, true);
            base.Initialize(keyboard);
            AudioManager.Instance.LoadPlaylistFromName(playlist);
            AudioManager.Instance.LoadPlaylistFromName(playlistAction);

            Spawner.CurrentDifficulty = 0;
            // HasKey is read before SetInt, so the first run in a session gets false and any
            // reload after a death gets true.
            playedIntro   = PlayerPrefs.HasKey(playedIntroPref);
            PlayerPrefs.SetInt(playedIntroPref, 1);

            // A reload after a death keeps the stored death count; otherwise completed waves and
            // the death count restart from zero.
            if (playedIntro && PlayerPrefs.HasKey(noEscapeDeathsPref)) {
                deathCount = PlayerPrefs.GetInt(noEscapeDeathsPref);
            }
            else {
                Spawner.CompletedWaves = 0;
                PlayerPrefs.SetInt(noEscapeDeathsPref, 0);
                deathCount = 0;
            }
            this.keyboard = keyboard;
            
            speech.Initialize();

            keyboardVisualizer.Initialize(keyboard, false);
            graph = new KeyboardGraph(keyboardVisualizer);
            // The player is initialized with KeyCode.H but is then warped onto the T key's visual
            // position below.
            var startVisualKey = keyboardVisualizer.GetVisualKey(KeyCode.T);

            // Bow Player
            player.Initialize(keyboardVisualizer, graph, KeyCode.H);

            // Wave Spawner
            spawner.Initialize(keyboardVisualizer, player);
            // Subscribing here sends any kill of the player into the analytics and scene-reload
            // flow.
            kill = player.GetComponent<Killable>();
            kill.OnKill += PlayerKilledHandler;
            playerMovement = (PlayerMovement)player.movement;
            playerMovement.WarpTo(startVisualKey);

            playerAnimator = (PlayerAnimator)player.animator;
            playerAnimator.Initialize(player);
            // Animator state changes stay locked until GameSequence unlocks them after the
            // stand-up.
            playerAnimator.canChangeState = false;
            playerAnimator.SetFallingState(true, 0.5f);

            player.OnShoot += OnShoot;

            StartCoroutine(GameSequence());
        }

        // Start is called before the first frame update
        private void Start() {
            LavaOpponent.Initialize(LavaOpponent.transform.position, keyboardVisualizer, player);
        }

        void PlayerKilledHandler() {
            // Several kill notifications can arrive before the reload, and without this guard each
            // would send analytics again and start another restart.
            if (state == State.dead) {
                return;
            }

            player.CanShoot = false;
            AudioManager.Instance.shortEffects.Play(PlayerDeath, (s) => { }, false);
            state           = State.dead;
            playerDiedPosition = player.transform.position;
            playerMovement.Clear();

            player.isAbleToMove = false;
            playerAnimator.canChangeState = false;
            playerAnimator.SetFallingState(false, 0.5f);

            // Reports completed waves before CompletedWaves is reset just below.
            var eventName = "NoEscape";
            var parameters = new Dictionary<string, object>();
            parameters.Add("waveReached", Spawner.CompletedWaves);
            parameters.Add("waveDeathIndex", spawner.GetCurrentWaveIndex());
            Analytics.CustomEvent(eventName, parameters);
            Spawner.CompletedWaves = 0;
            // Stores the raised count so that Initialize in the reloaded scene reads it back,
            // since playedIntroPref is already set by then.
            PlayerPrefs.SetInt(noEscapeDeathsPref, deathCount + 1);
            StartCoroutine(Restart());
        }

        IEnumerator Restart() {
            AudioManager.Instance.StopPlaylistFromName(playlistAction, 0.5f);
            AudioManager.Instance.StopPlaylistFromName(playlist, 0.5f);
            // One second for the music fade, then the circle closes around the face over 0.3
            // seconds before the same scene reloads.
            yield return new WaitForSeconds(1f);
            float duration = 0.3f;
            CameraFader.Instance.CloseCircle(faceTransform, duration);
            yield return new WaitForSeconds(duration);
            Debug.Log("Reloading scene");
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        void OnShoot(Arrow bolt) {
            shootCount++;
        }

        IEnumerator GameSequence() {
            Debug.Log("Starting playlist from gamesequence");
            CameraFader.Instance.SetBlack(true, true);
            spawner.isSpawning = false;
            player.isAbleToMove = false;
            player.CanShoot = false;
            // Timing after the 0.3 s of black: the eyes open over 1.5 s and music starts 0.21 s
            // in. The stand-up begins at 1.0 s, and control returns 0.1 s later.
            yield return new WaitForSeconds(0.3f);

            CameraFader.Instance.OpenEyes(1.5f);
            yield return new WaitForSeconds(0.21f);
            
            AudioManager.Instance.StartPlaylistFromName(playlist);
            
            yield return new WaitForSeconds(0.79f);

            playerAnimator.SetUpState(true);
            yield return new WaitForSeconds(0.1f);

            playerAnimator.canChangeState = true;
            player.isAbleToMove = true;
            player.CanShoot = true;
            playerAnimator.SetIdleState();
            
            // Setup wave spawner
            spawner.WavesToSpawn = 3;

            // Start Intro Sequence
            SpeechBubble.SpeakingInfo bubble;

            // On a retry a single gong hit ends the intro; a first run needs one shot and then
            // three gong hits.
            if (playedIntro) {
                // Say try again and start spinning gong
                // wait for it to be hit,
                speech.Say(sayingTryAgain);

                while (gong.hitCount == 0) yield return null;
                StartCoroutine(gong.Begin());
            }
            else {
                bubble = speech.Say(sayingIntro);
                while (!bubble.TextIsCompleted) yield return null;

                // Reset so that only shots fired after the shoot prompt end the wait below;
                // OnShoot increments it.
                shootCount = 0;
                bubble     = speech.Say(sayingShoot);

                while (shootCount == 0) yield return null;

                int numberOfRequiredGongs = 3;
                // Prompt for the remaining hits
                gong.OnHit += count => {
                    if (count < numberOfRequiredGongs) {
                        speech.Say(string.Format(sayingHitTarget, (numberOfRequiredGongs - count)), false, 0f, true);
                    }
                };

                // Start gong swing & wait for it to be hit
                bubble = speech.Say(string.Format(sayingHitTarget, numberOfRequiredGongs));

                while (gong.hitCount == 0) yield return null;

                // The gong moves only after the first hit, and the wait goes on until hitCount
                // reaches the required 3.
                StartCoroutine(gong.Begin());
                while (gong.hitCount < numberOfRequiredGongs) yield return null;
            }

            // Intro sequence done. Move gong out and start next wave
            gong.isMovingOut = true;
            // The gong's Begin loop now heads for a point 15 units to the right of the first
            // waypoint.
            bubble           = speech.Say(sayingReady);

            AudioManager.Instance.StartTransition(transitionToAction);
            // Three seconds for the transition and the ready message before the wave starts, then
            // two more before the bubble is cleared.
            yield return new WaitForSeconds(3f);
            spawner.StartNextWave();
            yield return new WaitForSeconds(2f);
            speech.StopAndClear();
            while (spawner.isSpawning) yield return null;

            AudioManager.Instance.StopAllPlaylists(4f);

            player.isAbleToMove = false;
            player.CanShoot = false;
            keyboardVisualizer.ShowKeys(false);
            // Clearing both keys makes the next Initialize start a fresh intro with zero deaths.
            PlayerPrefs.DeleteKey(playedIntroPref);
            PlayerPrefs.DeleteKey(noEscapeDeathsPref);
            Spawner.CompletedWaves = 0;
            preTowerLevel.RunGameSequence();
        }
        
        void OnApplicationQuit() {
            // Progress survives only scene reloads within one session; quitting wipes it.
            PlayerPrefs.DeleteKey(playedIntroPref);
            PlayerPrefs.DeleteKey(noEscapeDeathsPref);
        }
    }
}
