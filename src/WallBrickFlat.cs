/*
 * A flat brick piece that is an arrow-blocking trigger until Hide turns off its renderer and
 * collider.
 */
using UnityEngine;

public class WallBrickFlat : MonoBehaviour
{
    public bool isVisible = true;

    Renderer render;
    Collider col;
    
    
    void Awake()
    {
        render = GetComponent<Renderer>();
        col = GetComponent<Collider>();

        col.isTrigger = true;
        
        gameObject.layer = (int)SRLayers.ArenaArrowBlocker;
    }


    public void Hide()
    {
        isVisible = false;

        render.enabled = false;
        col.enabled = false;
    }
}
