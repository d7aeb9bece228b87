using UnityEngine;

public class BackgroundSceneLoop : MonoBehaviour
{
	AudioSource source;
	float volume;

	// Use this for initialization
	void Start()
	{
		source = GetComponent<AudioSource>();
		// Remembers the configured volume as the fade-in target and starts silent.
		volume = source.volume;
		source.volume = 0;
	}

	// Update is called once per frame
	void Update()
	{
		// Rises at 3 units a second, so a full-volume source reaches 1 in about a third of a
		// second.
		source.volume = Mathf.MoveTowards(source.volume, volume, Time.deltaTime * 3);

	}
}
