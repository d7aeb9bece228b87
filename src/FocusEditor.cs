/*
 * A MonoBehaviour whose Awake is empty, so adding it to an object has no effect.
 */
using UnityEngine;

public class FocusEditor : MonoBehaviour 
{
	void Awake () 
	{
	
	}
}
