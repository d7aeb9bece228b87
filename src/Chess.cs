/*
 * Reads one line per layout from the text asset and takes the 8 characters starting at index 4.
 * Each character is matched against the piece names, and the white and black renderers at that
 * index get the textures. After a frame, the screen is saved as a numbered PNG in the chess960
 * folder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class Chess : MonoBehaviour 
{
	[System.Serializable]
	public class Piece
	{
		public char name;
		public Texture2D whiteSprite;
		public Texture2D blackSprite;
        
	}
	
	
	public TextAsset chessPlaces;
	public List<Piece> allPieces;
	public List<Renderer> white;
	public List<Renderer> black;
	
	private IEnumerator Start () 
	{
		string data = chessPlaces.text;

		string[] sets = data.Split('\n');

		Debug.Log("Found :"+sets.Length);

		int number = 0;
		
		foreach (string set in sets)
		{
		
			// Every line must hold at least 12 characters, or Substring throws and the coroutine
			// ends.
			string pieces = set.Substring(4, 8);
		
			for(int k = 0, count = pieces.Length; k < count; k++)
			{
				foreach(Piece p in allPieces)
				{
					if(pieces[k] == p.name)
					{
						white[k].material.mainTexture = p.whiteSprite;
						black[k].material.mainTexture = p.blackSprite;
					}
				} 
			}
			 number++;
			// Waiting one frame lets the new textures render before the screenshot is taken.
			yield return null;		

			ScreenCapture.CaptureScreenshot("chess960/"+number.ToString()+".png");
			
			Debug.Log("Saved set number"+number);
			
			yield return null;
		}
		
		
    }



}
