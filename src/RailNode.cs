/*
 * A rail graph node whose position, rotation and up read and write its transform. Its neighbour
 * list and per-neighbour forward directions are filled by a graph's Initialize.
 */
using System.Collections.Generic;
using UnityEngine;

public class RailNode : MonoBehaviour
{
    public List<RailNode> Neighbors = new List<RailNode>();
    /// <summary>
    /// Unity does not serialize dictionaries, so this stays empty until a graph's Initialize fills
    /// it.
    /// </summary>
    [HideInInspector]
    public Dictionary<RailNode, Vector3> ForwardLookup = new Dictionary<RailNode, Vector3>();

    public Vector3 position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public Quaternion rotation
    {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }
    public Vector3 up => transform.up;
}
