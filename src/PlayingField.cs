/*
 * Marker component: Opponent makes its collider solid when it enters one.
 */
using UnityEngine;

public class PlayingField : MonoBehaviour
{
    public Collider PlayingFieldCollider;
}
