/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using KeyboardSports;


public class KillTrigger : MonoBehaviour
{
}
