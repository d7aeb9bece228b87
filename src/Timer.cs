/*
 * Reports progress through a duration as TimeStatus from 0 to 1, which Update refreshes after
 * StartTimer begins a run.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    private bool isTiming;

    private float startTime;
    private float duration;

    public bool IsDone { get { return TimeStatus >= 1; } }
    public float TimeStatus { get; private set; }

    private void Update()
    {
        if(isTiming)
        {
            // For example, with duration 4 and 1 s elapsed TimeStatus is 0.25; timing stops once
            // it reaches 1.
            TimeStatus = Mathf.Clamp01((Time.time - startTime) / duration);
            isTiming = ( TimeStatus < 1 );
        }
    }
    
    public void StartTimer(float newDuration)
    {
        // A zero or negative duration finishes at once and avoids dividing by zero.
        if (newDuration > 0)
        {
            startTime = Time.time;
            duration = newDuration;
            TimeStatus = 0;
            isTiming = true;
        }
        else
        {
            TimeStatus = 1;
            isTiming = false;
        }
    }
}
