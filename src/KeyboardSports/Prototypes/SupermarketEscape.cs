/*
 * Escape stage built on StagesLevel. After one frame it starts music and automatic transitions,
 * hooks Restart to the player's Killable and fades in. It then blinks T until HandlePlayPickedT
 * sets _playerHasT. Next it blinks the escape key, opens the door after half a second, and loops
 * until the player reaches the key closest to _escapeKey. Holding escape or pressing a key in
 * exitKeys puts the player on KeyPathMovement toward that key. Pressing any other key while
 * leaving sends the player's current Movement to the pressed key. Once the target is reached, the
 * level unsubscribes, fades out the music and starts TransitionOut.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace KeyboardSports.Prototypes
{
    public class SupermarketEscape : StagesLevel
    {
        [SerializeField] private string musicPlaylist;

        [SerializeField] private KeyboardLed ledControl;

        [SerializeField] private Transform _escapeKey;

        [SerializeField] private ExitDoor door;
        [SerializeField] private AudioClip sfxPickupTea;
        [SerializeField] private AudioClip sfxDoorOpen;

        private bool _playerHasT;
        
        [SerializeField] private Connection[] exitKeys;

        private bool leavingLevel = false;
        
        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);

            // Each exit connection needs the visualizer before ExitSupermarketHelper reads its
            // ExitVisualKey.
            foreach (var connection in exitKeys)
            {
                connection.Initialize(_keyboardVisualizer);
            }
            
            AudioManager.Instance.LoadPlaylistFromName(musicPlaylist);
        }

        protected override IEnumerator GameSequence()
        {
            yield return null;

            AudioManager.Instance.StartPlaylistFromName(musicPlaylist);
            
            _automaticTransitionsCo = StartCoroutine(AutomaticTransitions());
            _playerKillable = _player.GetComponent<Killable>();
            if (_playerKillable != null) { _playerKillable.OnKill += Restart; } // ReSharper disable once DelegateSubtraction

            CameraFader.Instance.SetBlack(false);
            _player.IgnoreInput = false;

            var tKey = _keyboardVisualizer.GetVisualKey(KeyCode.T);

            ledControl.BlinkOn(tKey.key);

            yield return new WaitUntil(() => _playerHasT);

            ledControl.BlinkOff(tKey.key);
            ledControl.BlinkOn(ledControl.EscapeKey);
            

            yield return new WaitForSeconds(0.5f);
            
            door.Open();
            AudioManager.Instance.shortEffects.Play(sfxDoorOpen, _ => { });

            var defaultMovement = _player.Movement;
            var pfMovement = _player.GetComponent<KeyPathMovement>();

            var closestKeyToEscape = _keyboardVisualizer.GetClosestKey(_escapeKey.position);
            
            _keyboardVisualizer.keyboard.OnKeyDown += ExitSupermarketHelper;

            // The loop ends only when the player is within 0.01 units of the target key, whichever
            // movement brought them there.
            while (Vector3.Distance(closestKeyToEscape.transform.position, _player.transform.position) > 0.01f)
            {
                // leavingLevel keeps this swap from re-running every frame while escape stays
                // held.
                if (_keyboardVisualizer.keyboard.IsEscapeDown && !leavingLevel)
                {
                    pfMovement.Initialize(_keyboardVisualizer, _player.transform.position, _player.transform.forward);
                    _player.Animator.Initialize(pfMovement);
                    _player.Movement = pfMovement;
                    pfMovement.MoveTo(closestKeyToEscape,Time.deltaTime);
                    leavingLevel = true;
                }
                
                yield return null;
            }
            
            _keyboardVisualizer.keyboard.OnKeyDown -= ExitSupermarketHelper;
            
            AudioManager.Instance.StopPlaylistFromName(musicPlaylist, 4);

            StartCoroutine(TransitionOut(null));
        }

        private void ExitSupermarketHelper(Keyboard.Key k)
        {
            // Reads whatever movement the player holds at call time, which is pfMovement once a
            // swap has happened.
            var defaultMovement = _player.Movement;
            var pfMovement = _player.GetComponent<KeyPathMovement>();

            var closestKeyToEscape = _keyboardVisualizer.GetClosestKey(_escapeKey.position);

            foreach (var connection in exitKeys)
            {
                // An exit key restarts the path from the current position even if leavingLevel is
                // already set.
                if(connection.ExitVisualKey.key == k)
                {
                    pfMovement.Initialize(_keyboardVisualizer, _player.transform.position, _player.transform.forward);
                    _player.Animator.Initialize(pfMovement);
                    _player.Movement = pfMovement;
                    pfMovement.MoveTo(closestKeyToEscape,Time.deltaTime);
                    leavingLevel = true;
                    return;
                }
            }

            // Any other key pressed before leaving has started is ignored here.
            if (leavingLevel)
            {
                defaultMovement.Initialize(_keyboardVisualizer, _player.transform.position, _player.transform.forward);
                _player.Animator.Initialize(defaultMovement);
                _player.Movement = defaultMovement;

                var visualKey = _keyboardVisualizer.VisualKeyLookup[k];
                defaultMovement.MoveTo(visualKey, Time.deltaTime);
                leavingLevel = false;
            }
        }

        public override void RestartCleanup()
        {
        }

        /// <summary>
        /// Plays the pickup sound and sets the flag that GameSequence waits on after T starts
        /// blinking.
        /// </summary>
        public void HandlePlayPickedT()
        {
            AudioManager.Instance.shortEffects.Play(sfxPickupTea, _ => { });
            _playerHasT = true;
        }
    }
}
