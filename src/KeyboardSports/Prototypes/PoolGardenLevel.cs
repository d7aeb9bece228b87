/*
 * Plain stage level: after one frame it starts the automatic transitions, clears the camera fade
 * and enables player input, and RestartCleanup has nothing to undo.
 */
using System.Collections;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class PoolGardenLevel : StagesLevel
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
