/*
 * Opens the main menu from within a level, once in-game menu use is allowed by a saved pref or a
 * setting. Holding the left mouse button drives loadingStatus from 0 to 1 over 1.2 s, which
 * CameraFader shows as closing eyes. Past 0.8 the opening is latched, and at 1 the menu scene
 * loads additively with Time.timeScale 0. Ten clicks within three seconds also latch it, and
 * MenuController calls Resume when the menu is left.
 */
using System.Collections;
using System.Collections.Generic;
using Beldevik.Services;
using KeyboardSports.Utils;
using TypeSafe;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

namespace KeyboardSports.Menu {
	public class MenuLoader : KeyboardSportsSingleton<MenuLoader> {

		public static string activeScene = string.Empty;

		public bool IsInMenuScene { get; private set; }
		public bool IsEnabled {
			get { return this.isEnabled; }
			set {
				this.isEnabled = value;
				if( !this.isEnabled ) {
					// Clearing the held state stops a hold in progress from continuing once
					// loading is disabled.
					this.isMouseButtonDown = false;
				}
			}
		}

		public static string LOAD_MENU_PREFS_KEY = "MenuLoader_CanLoadMenu";

		bool isInitialWaitingDone = false;
		bool isMouseButtonDown = false;
		
		private bool canUseMenu;
		private bool shouldAnimateToMinimum = false;
		private bool shouldOpenMenu = false;

		private float startTime;
		private float loadingStatus;
		private const float INITIAL_WAITING_SECONDS = 1f;
		private const float OPEN_EYES_SECONDS = 0.66f;
		private const float CLOSE_EYES_SECONDS = 1.2f;
		private const float STAY_AT_TARGET_SECONDS = 0.33f;
		private const float OPEN_MENU_THRESHOLD_PERCENT = 0.8f;
		private const float MIN_VALUE = 0.18f;
		private const float MINIMUM_TARGET_VALUE = 0.23f;
		private const float MAX_VALUE = 0.43f;

		private const float CLICKS_TIME_WINDOW = 3f;
		private const int CLICKS_TO_OPEN_MENU = 10;
		private List<float> clicks = new List<float>();

		private const float ESCAPES_TIME_WINDOW = 3f;
		private const int ESCAPES_TO_OPEN_MENU = 5;
		private List<float> escapes = new List<float>();
		private bool isEnabled = true;

		private void Awake() {
			if( SceneManager.GetActiveScene().name == SRScenes.X_MainMenu.ToString() ) {
				// In the menu scene itself, Update stops early, so no menu opens over the menu.
				this.IsInMenuScene = true;
			}
			
			this.startTime = Time.time;

			canUseMenu = PlayerPrefs.HasKey(LOAD_MENU_PREFS_KEY) || Settings.Instance.menuAlways;
		}

		private void Update() {

			if( !isInitialWaitingDone ) {
				// Input is ignored for the first second after Awake.
				isInitialWaitingDone =  Time.time - startTime > INITIAL_WAITING_SECONDS;
				return;
			}

			if( IsInMenuScene ) { return; }


			if( CameraFader.Instance && CameraFader.Instance.IsAnimating ) { return; }
			
			if( this.IsEnabled && canUseMenu ) {
				if( !isMouseButtonDown ) {
					if( Input.anyKeyDown ) {
					}
					
					// This is polled only while not already holding, so it runs once per press.
					if( Input.GetMouseButton( 0 ) ) {
						isMouseButtonDown = true;
						this.startTime = Time.time;
						clicks.Add( Time.time );
						shouldOpenMenu |= CheckIfShouldOpenMenu( clicks, CLICKS_TO_OPEN_MENU, CLICKS_TIME_WINDOW  );
						if( this.loadingStatus > 0 ) {
							// Backdating startTime resumes progress where it left off. With
							// loadingStatus 0.5, startTime becomes now - 0.6, and 0.6 / 1.2 is 0.5
							// again.
							this.startTime -= loadingStatus * CLOSE_EYES_SECONDS;
						}

					}
					 
				} else {
					//  left click is up and we were holding 
					if( Input.GetMouseButtonUp( 0 ) ) {
						// A release below the minimum eye value (loadingStatus under about 0.23)
						// animates up to that minimum before fading.
						shouldAnimateToMinimum = CalculateAnimateValue( this.loadingStatus ) < MINIMUM_TARGET_VALUE;
						isMouseButtonDown = false;
					}
				}

			}

			// && binds tighter than ||, so once shouldOpenMenu latches, the load runs on even
			// after the button is released.
			if( shouldOpenMenu || isMouseButtonDown && IsEnabled ) {
				this.loadingStatus = Mathf.Clamp01( ( Time.time - startTime ) / CLOSE_EYES_SECONDS );
				shouldOpenMenu |= loadingStatus >= OPEN_MENU_THRESHOLD_PERCENT;
				
				if( loadingStatus >= 1) {
					IsInMenuScene = true;
					isMouseButtonDown = false;
					shouldOpenMenu = false;
					activeScene = SceneManager.GetActiveScene().name;
					
					Analytics.CustomEvent( "MenuOpened" );
					StartCoroutine( this.LoadSceneAsyncRoutine( SRScenes.X_MainMenu ) );
				}
				
			} else if( shouldAnimateToMinimum ) {
				if( CalculateAnimateValue( this.loadingStatus ) < MINIMUM_TARGET_VALUE) {
					this.loadingStatus = Mathf.Clamp01( ( Time.time - startTime ) / CLOSE_EYES_SECONDS );
					if( CalculateAnimateValue( this.loadingStatus )  > MINIMUM_TARGET_VALUE ) {
						// Reaching the minimum restarts the clock for the 0.33 s hold at that
						// value.
						startTime = Time.time;
					}
				} else if( Time.time - startTime > STAY_AT_TARGET_SECONDS ) {
					shouldAnimateToMinimum = false;
				}
			} else if( this.loadingStatus > 0 ) {
				// Otherwise progress drains at one unit per second, e.g. 0.5 fades out in half a
				// second.
				this.loadingStatus = Mathf.Clamp01(this.loadingStatus - Time.deltaTime);
			}
			
			
			if( CameraFader.Instance && this.loadingStatus > 0 ) {
			
				if( !CameraFader.Instance.AreEyesBlack ) {
					SetEyesBlack(true);
				}
				CameraFader.Instance.SetClosedEyesValue( CalculateAnimateValue(this.loadingStatus));			
			}	
			
			
			
		}
		private void SetEyesBlack(bool status) {
			CameraFader.Instance.SetEyesBlack( status, false );
			CameraFader.Instance.SetCircleBlack(false);
		}
		
		private float CalculateAnimateValue(float loadingStatus) {
			 // Maps progress 0..1 to 0.18..0.395.
			 return MIN_VALUE + loadingStatus *	0.5f * MAX_VALUE;	
		}

		
		private IEnumerator LoadSceneAsyncRoutine( TypeSafe.Scene scene ) {
			// MenuController undoes this pause on resume or when it loads a scene.
			Time.timeScale = 0;
			
			AsyncOperation async = SceneManager.LoadSceneAsync( (int)scene, LoadSceneMode.Additive );
			async.allowSceneActivation = true;
			while( !async.isDone ) {
				yield return null;
			}
			
		}

		private bool CheckIfShouldOpenMenu( List<float> timings, int numToOpenMenu, float timeWindow ) {
			// Only the timings inside the window count. E.g. ten clicks from 0 s to 2.5 s, checked
			// at 2.5 s, all fall within 3 s and open the menu.
			if( timings.Count >= numToOpenMenu ) {
				List<float> actualClicks = new List<float>();
				for( int i = 0; i < timings.Count; i++ ) {
					if( Time.time - timings[i] <= timeWindow ) {
						actualClicks.Add( timings[i] );
					}
				}

				if( actualClicks.Count >= CLICKS_TO_OPEN_MENU ) {
					timings.Clear();
					return true;
				} else {
					timings =  new List<float>( actualClicks );
				}
			}		
			
			return false;
		}
		
		public void Resume() {
			IsInMenuScene = false;
		}

		public void EnableInGameMenuLoading() {
			// Saving the pref keeps in-game menu access for later sessions, since Awake checks for
			// this key.
			PlayerPrefs.SetInt( LOAD_MENU_PREFS_KEY, 1 );
			canUseMenu = true;
		}
	}
}
