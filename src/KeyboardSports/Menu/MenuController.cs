/*
 * Runs the main menu. Start indexes the serialized buttons by their action, turns off keyboard
 * listening, and preselects a chapter from the active scene's build index, showing its title and
 * box. Clicks go through DoAction, which plays a click and waits in real time. It then quits,
 * resumes a paused game by unloading the additive menu scene, or stops music and loads a chapter
 * or restart scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beldevik.Services;
using I2.Loc;
using JetBrains.Annotations;
using KeyboardSports.Players;
using KeyboardSports.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace KeyboardSports.Menu {
	
	public class MenuController : MonoBehaviour {

		public static string MENU_CAMERA_NAME = "MenuCamera";

		public static string SceneToLoad { get; set; }

		[SerializeField] private Text chapterTitleText;

		[SerializeField] private AudioClip clickSound;
		[SerializeField] private float loadDelay = 0.05f;

		[SerializeField] private MenuButton[] buttons;

		private class ActionData {
			public int boxArrayIndex;
			public int buildIndex;
			public MenuButton menuButton;
			public string sceneName = string.Empty;
			public string sceneTitle = string.Empty;
			
		}

		private MenuActions selectedChapter = MenuActions.ExitGame;
		private Dictionary<MenuActions, MenuButton> buttonsData = new Dictionary<MenuActions, MenuButton>();
		private SetCursor cursorController;
		
		private Keyboard keyboard;

		private bool busy = false;

		private void Start() {
			this.cursorController = FindObjectOfType<SetCursor>();
			if( this.cursorController ) {
				this.cursorController.ChangeToMenuMode();
			}
			
			KeyboardVisualizer visualizer = FindObjectOfType<KeyboardVisualizer>();
			if( visualizer && visualizer.keyboard != null ) {
				this.keyboard = visualizer.keyboard;
				this.keyboard.SetListening( false );
			}

			for( int i = 0; i < this.buttons.Length; i++ ) {
				// Dictionary.Add throws if two buttons share an action, and the lookups below
				// throw if any of Chapter1 to Chapter5 has no button.
				buttonsData.Add( buttons[ i ].ButtonAction, buttons[ i ] );
			}

			int activeScene = SceneManager.GetActiveScene().buildIndex;
			selectedChapter = MenuActions.Chapter1;
			// Each later chapter overrides the choice if its build index is below the active one.
			// E.g. with active index 7 and chapter indices 2, 4, 6, 8, 10, Chapter3 is selected.
			selectedChapter = buttonsData[ MenuActions.Chapter2 ].BuildIndex < activeScene ? MenuActions.Chapter2 : selectedChapter;
			selectedChapter = buttonsData[ MenuActions.Chapter3 ].BuildIndex < activeScene ? MenuActions.Chapter3 : selectedChapter;
			selectedChapter = buttonsData[ MenuActions.Chapter4 ].BuildIndex < activeScene ? MenuActions.Chapter4 : selectedChapter;
			selectedChapter = buttonsData[ MenuActions.Chapter5 ].BuildIndex < activeScene ? MenuActions.Chapter5 : selectedChapter;

			
			UpdateChapterInfo();
			
		}

		private IEnumerator DoAction(MenuActions action) {
			if( busy ) { yield break; }

			if( AudioManager.Instance ) {
				AudioManager.Instance.shortEffects.Play( this.clickSound );
			}
			
			// A real-time wait lets the click finish even when the menu was opened with
			// Time.timeScale at 0. It lasts the clip's length, or 0.1 s if there is no clip.
			yield return new WaitForSecondsRealtime( this.clickSound != null ? this.clickSound.length : 0.1f );
			
			switch( action ) {
				case MenuActions.ExitGame:
					PlayerPrefs.Save();
					Application.Quit();
					break;
				case MenuActions.Resume:
					if( this.cursorController ) {
						this.cursorController.ChangeToGameMode();
					}
					Time.timeScale = 1;
					
					if( this.keyboard != null ) {
						this.keyboard.SetListening( true );
					}
					// The menu scene was loaded additively over the game, so unloading it returns
					// to the paused scene. MenuLoader is then told it has left the menu.
					SceneManager.UnloadScene( (int) SRScenes.X_MainMenu) ;

					MenuLoader menuLoader = FindObjectOfType< MenuLoader >();
					if( menuLoader ) {
						menuLoader.Resume();
					}
					break;
				case MenuActions.Chapter1:
				case MenuActions.Chapter2:
				case MenuActions.Chapter3:
				case MenuActions.Chapter4:
				case MenuActions.Chapter5:
				case MenuActions.Restart:
					if( this.cursorController ) {
						this.cursorController.ChangeToGameMode();
					}
					// The time scale must be back at 1 first, because LoadScene waits with a
					// scaled WaitForSeconds.
					Time.timeScale = 1;
					// Restart loads by build index; chapters load by scene name.
					if( action == MenuActions.Restart ) {
						StartCoroutine( LoadScene( buttonsData[ action ].BuildIndex, LoadSceneMode.Single, this.loadDelay ));					
					} else {
						StartCoroutine( LoadScene( buttonsData[ action ].SceneName, LoadSceneMode.Single, this.loadDelay ) );
					}
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

		}

		private IEnumerator LoadScene( string sceneName, LoadSceneMode mode, float stopDuration = 0.05f ) {
			if( AudioManager.Instance ) {
				AudioManager.Instance.StopAllPlaylists( stopDuration );				
			}
			
			// Loading Chapter 5 clears the NoEscapeLevel.playedIntroPref key first.
			if( sceneName == buttonsData[MenuActions.Chapter5].SceneName ) {
				PlayerPrefs.DeleteKey( NoEscapeLevel.playedIntroPref );
			}
			
			yield return new WaitForSeconds( stopDuration );
			SceneManager.LoadScene( sceneName, mode);	
		}
		
		
		
		private IEnumerator LoadScene( int sceneIndex, LoadSceneMode mode, float stopDuration = 0.05f ) {
			if( AudioManager.Instance ) {
				AudioManager.Instance.StopAllPlaylists( stopDuration );				
			}
			yield return new WaitForSeconds( stopDuration );
			SceneManager.LoadScene( sceneIndex, mode);	
		}

		private void UpdateChapterInfo() {
			// Shows the selected chapter's title and only its box.
			this.chapterTitleText.text = this.buttonsData[this.selectedChapter].SceneTitle;
			
			this.buttonsData[ MenuActions.Chapter1 ].BoxObject.SetActive(false);
			this.buttonsData[ MenuActions.Chapter2 ].BoxObject.SetActive(false);
			this.buttonsData[ MenuActions.Chapter3 ].BoxObject.SetActive(false);
			this.buttonsData[ MenuActions.Chapter4 ].BoxObject.SetActive(false);
			this.buttonsData[ MenuActions.Chapter5 ].BoxObject.SetActive(false);
			this.buttonsData[ this.selectedChapter ].BoxObject.SetActive(true);
		}
		
		public void OnPointerEnter( MenuButton button ) {
			this.buttonsData[button.ButtonAction].OnHover( true );
		}

		public void OnPointerExit( MenuButton button ) {
			this.buttonsData[button.ButtonAction].OnHover( false );
		}

		public void OnPointerClicked( MenuButton button ) {
			// The hover is undone and further hover calls are blocked, so the button stays at
			// normal size while the action waits.
			this.buttonsData[button.ButtonAction].OnHover( false );
			this.buttonsData[button.ButtonAction].IgnoreHoverCalls = true;
			StartCoroutine( DoAction(button.ButtonAction) );
		}

		public void OnBoxClicked( MenuButton button ) {
			// Runs whichever chapter is selected; the clicked box's own action is not used.
			StartCoroutine( DoAction( this.selectedChapter ) );
		}	
		
		
		public void OnBoxPointerEnter( MenuButton button ) {
			// Only a change of selection refreshes the title and boxes.
			if( this.selectedChapter != button.ButtonAction ) {
				this.selectedChapter = button.ButtonAction;
				UpdateChapterInfo();
			}
		}
	}
}
