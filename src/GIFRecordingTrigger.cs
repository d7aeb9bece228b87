/*
 * Reacts when the one assigned target transform enters this object's trigger collider. It drives
 * the shared GIF recorder singleton in one of three ways: start an open-ended capture, stop after
 * a delay, or capture for a fixed span without saving.
 */
using UnityEngine;

public class GIFRecordingTrigger : MonoBehaviour
{
    [SerializeField] private TriggerOptions option;
    [SerializeField] private float stopWait;
    [SerializeField] private float recordSeconds;
    [SerializeField] private Transform targetObject;

    void OnTriggerEnter(Collider col)
    {
        // The check compares transforms, so a child collider of the target has its own transform
        // and is ignored.
        if (col.transform != targetObject)
        {
            return;
        }
        switch (option)
        {
            case TriggerOptions.StartRecording:
                KeyboardSports.GIFCreator.Instance.StartRecording();
                break;
            case TriggerOptions.StopRecording:
                KeyboardSports.GIFCreator.Instance.StopRecording(stopWait);
                break;
            case TriggerOptions.RecordForSeconds:
                // Passing false means the timed capture writes nothing when it ends, so saving is
                // left to a later SaveGif call.
                KeyboardSports.GIFCreator.Instance.RecordScreenshotsFor(recordSeconds, false);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    private enum TriggerOptions
    {
        StartRecording,
        StopRecording,
        RecordForSeconds
    }
}
