/*
 * Runs a scripted cutscene level. RunGameSequence places the walking player on the start key and
 * waits until the player holds a crouch in front of the character driven by qwerty. That character
 * bows back, then a claw carries it off while the remaining sayings play, and the level fades out
 * and advances. Each stage is a coroutine that is awaited in turn, so each stage starts only after
 * the one before it has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace KeyboardSports
{
	public class TowerLevel : Level
	{
		[SerializeField] KeyboardVisualizer keyboard;
		
		[SerializeField] BowPlayer oldPlayer;
		[SerializeField] KeyboardSports.Prototypes.WalkPlayer newPlayer;

		[SerializeField] KeyCode startKey;
		
		[SerializeField] SpeechBubble speech;
		[SerializeField, Multiline] string[] sayings;
		[SerializeField, Multiline] string bowSaying;
		
		[SerializeField] QwertyAnimator qwerty;
		[SerializeField] Animation phoneAnim;
		[SerializeField] Animator clawAnim;
		[SerializeField] Transform clawTarget;
		[SerializeField] GameObject abductionHider;
		[SerializeField] private float readingTime = 2f, playerBowDuration = 1f, qwertyBowDuration = 2f, qwertyRotationDuration = 0.5f;
		[SerializeField] private float speechTypeTime = 3f;
		[SerializeField] private float endSceneTransitionDuration;

		public override void Initialize( Keyboard keyboard )
		{
			base.Initialize( keyboard );
			
			this.keyboard.Initialize( keyboard, true );
			// Blocks the Alpha8 key in the graph, so nearest-node searches and pathfinding on this
			// keyboard pass over it.
			this.keyboard.Graph.SetKeyTraversability( this.keyboard.GetVisualKey(KeyCode.Alpha8), false );

			speech.Initialize();
		}


		public void RunGameSequence()
		{
			StartCoroutine(GameSequence());
		}

		private IEnumerator GameSequence()
		{
			KeyboardVisualizer.VisualKey targetKey = keyboard.GetVisualKey( startKey );
			
			// startKey must map to a visual key; the player is placed at that key's world
			// position.
			newPlayer.Initialize( keyboard, targetKey.transform.position );
			newPlayer.CanCrouch = true;
			newPlayer.IgnoreInput = false;
			newPlayer.Animator.CanChangeState = true;

			yield return null;

			Debug.Log( "Running " + GetType().Name );
			
			yield return StartCoroutine( BowSequence() );
			yield return StartCoroutine( KidnappingSequence() );
		}

		private IEnumerator BowSequence()
		{
			speech.Say( bowSaying, false, 2.5f, false );
			qwerty.SetTalkingState( 0.2f );

			yield return new WaitUntil( () => speech.IsDoneTyping );

			bool bowed = false;
			float t = 0;
			
			// The bow counts only once crouch has been held continuously for longer than
			// playerBowDuration, and any frame without crouch resets t to 0. At 60 fps with a
			// duration of 1, that takes about 61 crouching frames. t grows after the yield, so
			// each check sees the time up to the previous frame.
			while( !bowed )
			{
				if( newPlayer.Animator.State == Prototypes.PlayerAnimator.AnimationState.crouch )
				{
					if( t > playerBowDuration )
					{
						bowed = true;
					}
					
					newPlayer.Movement.LookTowards( qwerty.transform.position - newPlayer.transform.position, Time.deltaTime, false );
				}
				else
				{
					t = 0;
				}

				yield return null;
				t += Time.deltaTime;
			}

			Debug.Log( "Qwerty bow back" );
			
			speech.StopAndClear();
			
			// Qwerty turns toward the player over 0.25 s, crouches for qwertyBowDuration, goes
			// back to idle, then turns back to its starting rotation.
			Vector3 qwertyBowDir = newPlayer.transform.position - qwerty.transform.position;
			Quaternion qwertyStartRot = qwerty.transform.rotation;
			Quaternion bowRot = Quaternion.LookRotation( qwertyBowDir, Vector3.up );
			
			yield return StartCoroutine( pTween.To( 0.25f, ( lerp ) =>
			{
				qwerty.transform.rotation = Quaternion.Lerp( qwertyStartRot, bowRot, lerp );
			} ) );

			qwerty.SetCrouchState( 0.5f );
			yield return new WaitForSeconds( qwertyBowDuration );
			qwerty.SetIdleState( 0.5f );
			yield return new WaitForSeconds( 0.5f );
			
			yield return StartCoroutine( pTween.To( 0.25f, ( lerp ) =>
			{
				qwerty.transform.rotation = Quaternion.Lerp( bowRot, qwertyStartRot, lerp );
			} ) );
			
			qwerty.SetTalkingState( 0.2f );
		}


		private IEnumerator KidnappingSequence()
		{
			phoneAnim.Play();

			// sayings needs at least one entry, because index 0 is read unconditionally.
			speech.Say( sayings[0], false, 2.5f, false );

			yield return new WaitUntil( () => speech.IsDoneTyping );
			
			// Waits for the longer of the reading time and the phone clip.
			yield return new WaitForSeconds( Mathf.Max( readingTime, phoneAnim.clip.averageDuration ) );
			
			abductionHider.SetActive( true );

			Vector3 clawStart = clawAnim.transform.position;
			// This is not awaited: the 2-second descent runs alongside the close, open and close
			// claw steps below, which together take 2 seconds.
			StartCoroutine( pTween.To( 2f, ( t ) =>
			{
				clawAnim.transform.position = Vector3.Lerp( clawStart, clawTarget.position, t );
			} ) );
			
			clawAnim.SetBool( "Closed", true );
			yield return new WaitForSeconds( 1f );
			
			clawAnim.SetBool( "Closed", false );
			yield return new WaitForSeconds( 1f );

			clawAnim.SetBool( "Closed", true );
			
			// Parenting qwerty to the claw makes it rise with the claw on the way back up.
			qwerty.transform.parent = clawAnim.transform;

			// Example: with readingTime 2, speechTypeTime 3 and 4 sayings, the ascent lasts (2 +
			// 3) × 3 = 15 s. That matches the loop below, which speaks sayings 1 to 3, if each
			// takes about speechTypeTime to type.
			float explanationDuration = ( readingTime + speechTypeTime ) * ( sayings.Length - 1 );
			StartCoroutine( pTween.To( explanationDuration, ( t ) =>
			{
				clawAnim.transform.position = Vector3.Lerp( clawTarget.position, clawStart, t );
			} ) );
			
			for( int i = 1; i < sayings.Length; i++ )
			{
				speech.Say( sayings[i], false, 2.5f, false );
				yield return new WaitUntil( () => speech.IsDoneTyping );

				yield return new WaitForSeconds( readingTime );
			}

			speech.StopAndClear();
			
			clawAnim.gameObject.SetActive( false );
			qwerty.gameObject.SetActive( false );
			abductionHider.SetActive( false );
			
			phoneAnim.Play( "phoneOut" );
			yield return new WaitForSeconds( phoneAnim.GetClip( "phoneOut" ).averageDuration );

			// Fades out and waits the same duration before loading the next level.
			CameraFader.Instance.CloseEyes( endSceneTransitionDuration, null );
			yield return new WaitForSeconds( endSceneTransitionDuration );
			
			NextLevel();
		}
	}
}
