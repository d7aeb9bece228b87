/*
 * A stage level with no extra logic: after one frame it starts automatic transitions, fades the
 * camera in and hands control to the player, and restarting needs no cleanup.
 */
using System.Collections;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class ConstructionSiteLevel : StagesLevel
    {
        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);
        }

        protected override IEnumerator GameSequence()
        {
            yield return null;

            _automaticTransitionsCo = StartCoroutine(AutomaticTransitions());

            CameraFader.Instance.SetBlack(false, true);

            _player.IgnoreInput = false;
        }

        public override void RestartCleanup()
        {
        }
    }
}
