/*
 * Resizes a three-part keycap so that its middle mesh and box collider fill a given width, then
 * places the two end meshes at the middle mesh's edges.
 */
using UnityEngine;

public class KeySpring : MonoBehaviour
{
    public MeshRenderer center;
    public MeshRenderer left;
    public MeshRenderer right;
    public BoxCollider col;

    [ContextMenu("SetScale")]
    public void TestScale()
    {
        SetScale(1.0f);
    }

    public void SetScale(float xSize)
    {
        Vector3 sizeManipulator = new Vector3(.1f, 0, 0);
        var s = center.transform.localScale;
        // Example: xSize 1 with a 0.2-wide end mesh gives 0.6, so the collider is 0.6 wide on x
        // and the middle mesh 0.5.
        s.x = xSize - left.bounds.size.x * 2;
        center.transform.localScale = s - sizeManipulator;
        col.size = s;

        s = left.transform.localScale;
        left.transform.localScale = s;
        right.transform.localScale = s;

        var p = center.transform.localPosition;
        p.x = -center.bounds.extents.x;
        left.transform.localPosition = p;
        p = center.transform.localPosition;
        p.x = center.bounds.extents.x;
        right.transform.localPosition = p;
    }
}
