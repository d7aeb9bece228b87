using UnityEngine;
using UnityEngine.UI;
using KeyboardSports;

/// <summary>
/// Example for visualizing Audio FFT data.
/// </summary>
public class MusicLeds : MonoBehaviour
{
    private float rmsValue;
    private float dbValue;
    private float pitchValue;

    private float[] samples; // audio samples
    private float[] spectrum; // audio spectrum
    private float fSample;

    public Text display;

    [HeaderAttribute("Music VFX")]
    public floatRange pitchRange;
    public floatRange volumeRange;

    public AnimationCurve volumeCurve;
    public AnimationCurve brightnessCurve;

    public Color32 offColor;

    // FFT Settings
    private int qSamples = 64; // use power of 2, e.g.: 1024 for good results (more leds -> higher)
    /// <summary>
    /// An RMS equal to this value maps to 0 dB.
    /// </summary>
    private float refValue = 0.1f; // RMS value for reference level 0 dB
    private float threshold = 0.02f; // minimum amplitude to extract pitch

    #region unity
    void Start()
    {
        samples = new float[qSamples];
        spectrum = new float[qSamples];
        fSample = AudioSettings.outputSampleRate;
    }
    #endregion

    private void AnalyzeSound(AudioSource audio)
    {
        // Get FFT spectrum (for max. 22.05 kHz). Values of spectrum are in range 0.0 .. 1.0
        audio.GetOutputData(samples, 0); // fill array with samples

        float sum = 0f;
        for (int i = 0; i < qSamples; i++) {
            sum += samples[i] * samples[i]; // sum squared samples
        }

        rmsValue = Mathf.Sqrt(sum / qSamples); // rms = square root of average
        // RMS 0 makes Log10 return negative infinity; the clamp turns that into -160.
        dbValue = 20f * Mathf.Log10(rmsValue / refValue); // calculate dB
        if (dbValue < -160f) {
            dbValue = -160f; // clamp it to -160dB min
        }

        // get sound spectrum (make sure your output format  is not set to stereo)
        audio.GetSpectrumData(spectrum, 0, FFTWindow.Triangle);
        float max = 0f;
        int maxN = 0;
        for (int i = 0; i < qSamples; i++) {
            // Bins at or below threshold are skipped; if none passes, maxN stays 0 and the pitch
            // is 0.
            if (spectrum[i] > max && spectrum[i] > threshold) {
                max = spectrum[i];
                maxN = i;
            }
        }

        float maxN2 = maxN;
        // Refines the peak between neighbouring bins; skipped at the array edges where a neighbour
        // is missing.
        if (maxN > 0 && maxN < qSamples - 1) {
            var a = spectrum[maxN - 1] / spectrum[maxN];
            var b = spectrum[maxN + 1] / spectrum[maxN];
            maxN2 += 0.5f * (b*b - a*a);
        }

        // Each bin spans (fSample/2)/qSamples Hz: at 48000 Hz with 64 bins, that is 375 Hz per
        // bin.
        pitchValue = maxN2 * (fSample / 2f) / qSamples;
    }

    float max = 1e-09f;

    public void VisualizeAudioOnKeyboard(AudioSource audio, KeyboardLed ledControl)
    {
        AnalyzeSound(audio);

        if (display) {
            display.text = "RMS: " + rmsValue.ToString("F2") +
            " (" + dbValue.ToString("F1") + " dB)\nPitch: " +
            pitchValue.ToString("F0") + " Hz";
        }

        var volumeRange = this.volumeRange.max - this.volumeRange.min;
        float rmsT = Mathf.InverseLerp(this.volumeRange.min, this.volumeRange.max, rmsValue);
        // Despite its name, this is a row count: a curve value of 0.5 lights 3 of the 6 rows.
        int nTargetColumns = (int)(volumeCurve.Evaluate(rmsT) * KeyboardLed.MAX_LED_ROW);

        Keyboard.Key key = new Keyboard.Key();
        // IsKeyRegistered ignores the rows 0..4 so lets start columns at first row!
        for (int c = 0; c < KeyboardLed.MAX_LED_COLUMN; c++) {
            // Reads bins 5..26, so it needs qSamples > 26; the default of 64 holds.
            int whichN = c + 5;
            // A bin value of 0.04 gives full brightness; larger values are held at full brightness.
            float dB = Mathf.Clamp01(spectrum[whichN] / 0.04f); // moving it between 0 and 255
            max = Mathf.Max(max, spectrum[whichN]);

            // brightness of led based on dB
            Color32 brightness = new Color32((byte)(dB * 255), (byte)(dB * 255), (byte)(dB * 255), 255);
            // Fills from the bottom row, 5, up to row MAX_LED_ROW - nTargetColumns, like a bar
            // graph.
            for (int r = KeyboardLed.MAX_LED_ROW - 1, rminus = Mathf.Max(0, KeyboardLed.MAX_LED_ROW - nTargetColumns); r >= rminus; r--) {
                key.column = c;
                key.row = r;
                ledControl.FadeOutKeyExternal(key, brightness, offColor, true);
            }
        }
    }
}
