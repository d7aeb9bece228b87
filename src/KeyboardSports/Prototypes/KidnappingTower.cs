using System.Collections;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class KidnappingTower : StagesLevel
    {
        [SerializeField]
        private QwertyAnimator qwertyAnim = null;
        [SerializeField]
        private SpeechBubble speechDown = null;
        [SerializeField]
        private SpeechBubble speechUp = null;
        [SerializeField]
        [Multiline]
        private string bowSaying = null;
        [SerializeField]
        [Multiline]
        private string[] sayings = null;
        [SerializeField]
        private Animation phoneAnim = null;
        [SerializeField]
        private Animator clawAnim = null;
        [SerializeField]
        private Transform clawTarget = null;
        [SerializeField]
        private GameObject abductionHider = null;

        [SerializeField]
        private float playerBowDuration = 1f;
        [SerializeField]
        private float qwertyBowDuration = 2f;
        [SerializeField]
        private float qwertyRotationDuration = 0.5f;
        [SerializeField]
        private float sayingsWait = 2f;
        [SerializeField]
        private float speechTypeTime = 3f;

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);
        }

        /// <summary>
        /// Sequence only logs and ends; no tower behavior runs yet.
        /// </summary>
        protected override IEnumerator GameSequence()
        {
            Debug.Log("Tower code starts now");
            yield break;
        }

        public override void RestartCleanup() { }
    }
}
