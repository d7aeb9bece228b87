/*
 * Shows and hides a legacy UI Text and/or TextMeshPro text on the same object in a loop: visible
 * for onTime seconds, then hidden for offTime seconds.
 */
using TMPro;
using UnityEngine;

public class BlinkingText : MonoBehaviour
{
    public float onTime = 1;
    public float offTime = 0.75f;

    float nextSwitch;
    bool isOn = false;

    UnityEngine.UI.Text text;
    TMP_Text proText;

    void Start()
    {
        text = GetComponent<UnityEngine.UI.Text>();
        proText = GetComponent<TMP_Text>();
    }

    void Update()
    {
        if(Time.time > nextSwitch)
        {
            // isOn still holds the old state here, so switching on schedules onTime. Since
            // nextSwitch starts at 0, the first frame turns the text on.
            nextSwitch = Time.time + (!isOn ? onTime : offTime);
            isOn = !isOn;
            if(text)
            {
                text.enabled = isOn;
            }
            if(proText)
            {
                proText.enabled = isOn;
            }
        }
    }
}
