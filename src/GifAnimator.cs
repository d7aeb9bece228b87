/*
 * The object shows a looping frame sequence that GIFCreator returns for sceneName. Frames play on
 * a per-instance material copy, advancing at GIFCreator.FPS in real time. The object is destroyed
 * when it is no longer visible, or in Start when there is at most one frame.
 */
using UnityEngine;
using System.Collections;
using KeyboardSports;

public class GifAnimator : MonoBehaviour
{
    [SerializeField] private string sceneName;

    private Material mat;
    private Texture2D[] textures;

    void OnBecameInvisible()
    {
        enabled = false;
        Destroy(gameObject);
    }

    void Awake()
    {
        Renderer rend = this.GetComponent<Renderer>();
        rend.material = rend.material; // make sure to create a clone of the material instead of using a shared one
        mat = rend.material;
    }

    void Start()
    {
        // With an empty sceneName, no frames are loaded and nothing plays.
        if (sceneName != string.Empty)
        {
            GIFCreator.GetTextures(sceneName, out textures);

            if (textures.Length <= 1)
            {
                Destroy(gameObject);
            }

            Play();
        }
    }

    public void Play()
    {
        if (sceneName != string.Empty)
        {
            StartCoroutine(Animate());
        }
    }

    IEnumerator Animate()
    {
        if (textures != null && textures.Length > 0)
        {
            int index = 0;
            float waitTime = 1f / GIFCreator.FPS;
            while (true)
            {
                mat.mainTexture = textures[index];
                // The modulo wraps the index. With 4 frames, the order is 0, 1, 2, 3, 0, and so
                // on.
                index = (index + 1) % textures.Length;

                // Realtime waits ignore Time.timeScale, so the animation keeps playing while the
                // game is paused.
                yield return new WaitForSecondsRealtime(waitTime);
            }
        }
    }
}
