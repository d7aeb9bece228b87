/*
 * Starts the movie texture on this object's renderer material when the scene begins, and sets it
 * to loop.
 */
using UnityEngine;

public class AutoPlayMovie : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Renderer r = GetComponent<Renderer>();
        MovieTexture movie = ((MovieTexture)r.material.mainTexture);

        if (movie != null)
        {
            movie.Play();
            movie.loop = true;
        }
    }
}
