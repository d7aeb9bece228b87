/*
 * Switches one Animation component between idle, talking and crouch clips and records which one
 * was last requested.
 */
using UnityEngine;

public class QwertyAnimator : MonoBehaviour
{
   public enum State { talking = 0, idle = 1, crouch = 2 };

   [SerializeField] private Animation anim;
   [SerializeField] private AnimationClip idle;
   [SerializeField] private AnimationClip talk;
   [SerializeField] private AnimationClip crouch;

   private State state = State.idle;

   public void SetIdleState(float blendDuration = 0.2f)
   {
      anim.CrossFade(idle.name, blendDuration);
      state = State.idle;
   }

   public void SetTalkingState(float blendDuration = 0.2f)
   {
      // Talking is blended in at weight 0.5 rather than cross-faded, so the clip already playing
      // keeps part of its weight.
      anim.Blend(talk.name, 0.5f, blendDuration);
      state = State.talking;
   }

   public void SetCrouchState(float blendDuration = 0.2f)
   {
      anim.CrossFade(crouch.name, blendDuration);
      state = State.crouch;
   }
}
