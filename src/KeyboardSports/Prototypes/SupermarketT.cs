/*
 * Pickup stage built on StagesLevel. Initialize hands the visualizer and player to the tea
 * KeyPickup. GameSequence waits one frame, starts automatic transitions and hooks Restart to the
 * player's Killable. It then fades in, enables player input and turns off the T key's blinking
 * LED.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using KeyboardSports;

namespace KeyboardSports.Prototypes
{
    public class SupermarketT : StagesLevel
    {
        [SerializeField] private KeyboardLed ledControl;
        
        [SerializeField] private KeyPickup _tea;
        
        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);
            // _tea uses _keyboardVisualizer and _player, so it is initialized after
            // base.Initialize.
            _tea.Initialize(_keyboardVisualizer, _player);
        }

        protected override IEnumerator GameSequence()
        {
            yield return null;

            _automaticTransitionsCo = StartCoroutine(AutomaticTransitions());
            _playerKillable = _player.GetComponent<Killable>();
            if (_playerKillable != null) { _playerKillable.OnKill += Restart; } // ReSharper disable once DelegateSubtraction

            CameraFader.Instance.SetBlack(false);
            _player.IgnoreInput = false;

            var tKey = _keyboardVisualizer.GetVisualKey(KeyCode.T);

            ledControl.BlinkOff(tKey.key);
        }

        public override void RestartCleanup()
        {
        }
    }
}
