/*
 * Animates a menu button's scale on hover. Each OnHover call restarts a lerp from the current
 * scale, either toward the base scale times a multiplier or back to the base scale, over 0.125 s.
 * Timing uses Time.realtimeSinceStartup, so the animation still runs while Time.timeScale is 0.
 */
using UnityEngine;

namespace KeyboardSports.Menu {
	public class MenuButton : MonoBehaviour {
		public int BuildIndex { get { return buildIndex; } }
		public string SceneName { get { return sceneName; } }
		public string SceneTitle { get { return sceneTitle; } }
		public GameObject BoxObject { get { return boxObject; } }

		public bool IgnoreHoverCalls { get; set; }
		public MenuActions ButtonAction { get { return buttonAction; } }

        [SerializeField] private MenuActions buttonAction;
		[SerializeField] private GameObject boxObject;
		[SerializeField] private string sceneName = string.Empty;
		[SerializeField] private string sceneTitle = string.Empty;
		[SerializeField] private int buildIndex;
		private float sizeMultiplier = 1;

		private Vector3 startLocalSale = Vector3.zero;
		private Vector3 startAnimLocalSale = Vector3.zero;
		private bool shouldScaleUp = false;
		private float animationStatus;
		private float startTime;
		private float curDuration = DEFAULT_ANIM_DURATION;

		private const float DEFAULT_ANIM_DURATION = 0.125f;
		private const float DEFAULT_SCALE_MULT = 1.1f; 
	
		// Start is called before the first frame update
		void Start () {
			startLocalSale = this.transform.localScale;
			startAnimLocalSale = this.transform.localScale;
		}

		// Update is called once per frame
		void Update () {
			if( this.animationStatus < 1 ) {
				// Progress runs from 0 to 1 over curDuration. E.g. with base scale 1 and
				// multiplier 1.1, halfway through gives 1.05.
				this.animationStatus = Mathf.Clamp01( ( Time.realtimeSinceStartup - startTime ) / curDuration );
				
				if( this.shouldScaleUp ) {
					this.transform.localScale = Vector3.Lerp( startAnimLocalSale, startLocalSale * sizeMultiplier, this.animationStatus );					
				} else {
					this.transform.localScale = Vector3.Lerp( startAnimLocalSale, startLocalSale, this.animationStatus );
				}
			}
		}

		public void OnHover(float status) {
			// A positive status means hover and also serves as the scale multiplier; zero or less
			// shrinks the button back.
			OnHover( status > 0, status );
		}
		
		public void OnHover(bool status) {
			OnHover( status, DEFAULT_SCALE_MULT );
		}
		
		public void OnHover(bool status, float scaleMult) {
			// Set by MenuController on click, so the button stays put while the click action runs.
			if( IgnoreHoverCalls ) { return; }
		
			// Starting from the current scale lets a reversed hover continue smoothly from
			// mid-animation.
			this.startAnimLocalSale = this.transform.localScale;
			this.shouldScaleUp = status;
			
			this.startTime = Time.realtimeSinceStartup;
			this.animationStatus = 0;
			if( status ) {
				curDuration = DEFAULT_ANIM_DURATION;
				sizeMultiplier = scaleMult;
			} else {
				curDuration = DEFAULT_ANIM_DURATION;
			}
		}
	 
	}
}
