/*
 * Turns on GL wireframe rendering only while this camera renders.
 */
using UnityEngine;

public class DrawWireframe : MonoBehaviour
{
    void OnPreRender()
    {
        GL.wireframe = true;
    }

    void OnPostRender()
    {
        GL.wireframe = false;
    }
}
