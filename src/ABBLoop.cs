/*
 * Plays an optional intro source and then chains the loop sources end to end. Each next source
 * starts a set number of seconds before the current clip ends, so consecutive clips overlap.
 */
using System.Collections.Generic;
using UnityEngine;

public class ABBLoop : MonoBehaviour
{
	[SerializeField]
	private AudioSource start;
	[SerializeField]
	private List<AudioSource> loop;
	[SerializeField]
	private float firstTransitionTime;
	[SerializeField]
	private float loopTransitionTime;
	bool isLooping;
	int currentIndex;

	// Use this for initialization
	void Start()
	{
		for (int i = 0, ii = loop.Count; i < ii; i++)
		{
			loop[i].playOnAwake = false;
			loop[i].loop = false;
		}

		if (start != null)
		{
			start.playOnAwake = false;
			start.Play();
		}
		else
		{
			isLooping = true;
			loop[currentIndex].Play();
		}
	}

	// Update is called once per frame
	void Update()
	{
		// With no intro source, isLooping is already true from Start, so the short-circuit never
		// reads start.
		if (!isLooping && start.time > start.clip.length - firstTransitionTime)
		{
			isLooping = true;
			loop[currentIndex].Play();
		}

		if (isLooping && loop[currentIndex].time > loop[currentIndex].clip.length - loopTransitionTime)
		{
			// The index wraps with modulo, so three sources play in the order 0, 1, 2, 0. The loop
			// flag is off, so each source stops at the end of its clip.
			currentIndex = (currentIndex + 1) % loop.Count;
			loop[currentIndex].Play();
		}
	}
}
