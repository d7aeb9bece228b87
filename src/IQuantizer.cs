/*
 * Defines a trainable palette builder that takes Color or Color32 arrays.
 */
using UnityEngine;

public interface IQuantizer
{
	bool UseColor32 { get; }
	void Train(Color[] colors);
	void Train(Color32[] colors);
	
	Color[] Palette { get; }
}
