/*
 * Shows a series of logos one after another and then loads the title scene. Update runs the
 * handler for the current state, and ChangeState records the time, so each timed state measures
 * elapsed time from its own start. Each logo shows for its showDuration (for movies, the movie's
 * length at its playback speed) and then fades out before the next one begins.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using KeyboardSports;

public class SplashScreen : MonoBehaviour
{
	[System.Serializable]
	private class SplashRenderer
	{
		[Header("Timings")]
		public float fadeInDuration;
		public float fadeOutDuration;

		[Header("Movie Settings")]
		public bool isMovie = false;
		public Renderer renderer;
		public bool isSpriteRenderer = false;
		public SpriteRenderer spriteRenderer;
		public float movieSpeed = 1;

		[Header("Sprite Settings")]
		public float showDuration = 3;

		/// <summary>
		/// Only the alpha changes; the existing RGB color is kept.
		/// </summary>
		public void SetAlpha(float a)
		{
			if (isSpriteRenderer) {
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, a);
			}
			else {
				renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, a);
			}
		}
	}


	enum SplashState
	{
		PreWait,
		FadingInLogo,
		ShowingLogo,
		FadingOutLogo,
		PostWait,
		Idle
	}

	[SerializeField]
	string playlist;
	[SerializeField]
	float preWaitDuration;
	[SerializeField]
	float postWaitDuration;
    [SerializeField]
    string sceneToLoad;

    [SerializeField]
	SplashRenderer[] logos;
	int logoIndex = 0;

	float timeMarker;
	float animationStatus;

	SplashRenderer curLogo;

	SplashState state = SplashState.PreWait;

	void Start()
	{
		timeMarker = Time.time;
		// All logos start hidden, and the first one is current.
		curLogo = logos[logoIndex];

		for(int i = 0; i < logos.Length; ++i)
		{
			logos[i].SetAlpha(0);
		}


	}

	
	void Update()
	{
		switch (state)
		{
			case SplashState.PreWait:
				HandlePreWait();
				break;
			case SplashState.FadingInLogo:
				HandleFadingIn();
				break;
			case SplashState.ShowingLogo:
				HandleShowing();
				break;
			case SplashState.FadingOutLogo:
				HandleFadingOut();
				break;
			case SplashState.PostWait:
				HandlePostWait();
				break;
			case SplashState.Idle:
				break;
			default:
				break;
		}
	}

	private void ChangeState(SplashState newState)
	{
		state = newState;
		timeMarker = Time.time;
	}

	private void HandlePreWait()
	{
		ChangeState(SplashState.FadingInLogo);
	}

	private void HandleFadingIn()
	{
		// The playlist starts only when the last logo comes up.
		if(curLogo == logos[logos.Length-1])
		{
			AudioManager.Instance.StartPlaylistFromName(playlist);
		}
		// The logo appears at full alpha at once rather than fading in.
		curLogo.SetAlpha(1);
		ChangeState(SplashState.ShowingLogo);

		if (curLogo.isMovie)
		{
			var movieTexture = (MovieTexture) curLogo.renderer.material.mainTexture;
			var myAudioSource = GetComponent<AudioSource>();
			myAudioSource.volume = 0;
			myAudioSource.clip = movieTexture.audioClip;
			myAudioSource.pitch = curLogo.movieSpeed;
			// The show time is set to the movie's length at playback speed: a 6-second movie at
			// speed 1.5 shows for 4 seconds.
			curLogo.showDuration = movieTexture.duration * (1f / curLogo.movieSpeed);
			movieTexture.Play();
			myAudioSource.Play();
		}
	}

	private void HandleShowing()
	{
		// SmoothStep clamps its input, so the status reaches 1 once elapsed time is at least
		// showDuration.
		animationStatus = Mathf.SmoothStep(0, 1, (Time.time - timeMarker) / curLogo.showDuration);
		if (animationStatus >= 1)
		{
			ChangeState(SplashState.FadingOutLogo);
		}
	}

	private void HandleFadingOut()
	{
		// The last logo goes straight to the post-wait state with no fade and stays visible while
		// the scene loads.
		if(curLogo == logos[logos.Length-1])
		{
			ChangeState(SplashState.PostWait);
			return;
		}

		// Fades over fadeOutDuration before moving on to the next logo.
		animationStatus = Mathf.SmoothStep(0, 1, (Time.time - timeMarker) / curLogo.fadeOutDuration);
		curLogo.SetAlpha(1 - animationStatus);
		if (animationStatus < 1) return;
		if (logoIndex < logos.Length - 1)
		{
			logoIndex++;
			curLogo = logos[logoIndex];
			ChangeState(SplashState.FadingInLogo);
		}
		else
		{
			ChangeState(SplashState.PostWait);
		}
	}

	private void HandlePostWait()
	{
		// Switching to Idle and disabling the component makes sure the scene load is requested
		// only once.
		ChangeState(SplashState.Idle);
		SceneManager.LoadScene((int)SRScenes._0_Title, LoadSceneMode.Single);
		this.enabled = false;
	}
}
