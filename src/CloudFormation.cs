/*
 * Moves the object upward at a steady speed every frame. Restart puts it back at the position it
 * had at Start.
 */
using UnityEngine;

public class CloudFormation : MonoBehaviour
{
    public float velocity = 5;

    private Vector3 startPos = Vector3.zero;

    private void Start()
    {
        startPos = transform.position;
        for (int i = 0, c = transform.childCount; i < c; i++)
        {
            // Each child gets a one-time vertical offset between -10 and 10 units, drawn at start.
            transform.GetChild(i).position += Vector3.up * Random.Range(-10f, 10f);
        }
    }

    void Update()
    {
        this.transform.position += Vector3.up * velocity * Time.deltaTime;
    }

    public void Restart()
    {
        this.transform.position = startPos;
    }
}
