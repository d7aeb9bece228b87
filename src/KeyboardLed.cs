/*
 * Drives per-key LED colors for a keyboard grid of MAX_LED_ROW by MAX_LED_COLUMN. All state lives
 * in ledColors, which Initialize pins and hands to a native update thread; every other method only
 * writes colors into that array on the main thread, directly or through coroutines that change
 * colors frame by frame. Key events from Keyboard flow into TurnOnKey and FadeOutKey, per-key
 * fades and blinks are tracked in dictionaries keyed by HashKey, and flash and wave each have one
 * coroutine. Initialize must run first, since the color-changing methods return early until it
 * has.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using KeyboardSports;

/// <summary>
/// Exposes all the functions of KeyboardLed.dll.
/// Only works on USB HID keyboard so far, because the npm serialport has a massive delay when writing command packets.
/// Everything runs on a background thread, that constantly sends updates to the keyboard via native C++ plugin.
/// Methods are just modifying the color values of a C# array that the thread is reading when writing to the
/// keyboard driver. Only exception is the random color function, that is pure native C++.
/// </summary>
public class KeyboardLed : MonoBehaviour
{
    /// <summary>
    /// The curve's output is the interpolation from the off color (0) to the on color (1); the time
    /// of its last key is the loop length of Blink.
    /// </summary>
    [HeaderAttribute("Blink")]
    [Tooltip("Range of curve defines loop duration.")]
    [SerializeField]
    private AnimationCurve blink;

    /// <summary>
    /// Mapped the same way by FlashCo; the time of the last key is the flash duration, played once.
    /// </summary>
    [HeaderAttribute("Flash")]
    [Tooltip("Range of curve defines duration.")]
    [SerializeField]
    private AnimationCurve flash;

    private Keyboard keyboard;
    /// <summary>
    /// The delegate instances are stored so OnDisable can unsubscribe the same objects and Update
    /// can call them for the synthesized Escape key.
    /// </summary>
    private Keyboard.OnKeyDelegate keyDownCallback;
    private Keyboard.OnKeyDelegate keyUpCallback;

    /// <summary>
    /// Built in Initialize at row 0, column 0 and driven from Update rather than by Keyboard
    /// events.
    /// </summary>
    [NonSerialized]
    public Keyboard.Key EscapeKey;

    /// <summary>
    /// False until Initialize has pinned the array and started the thread; the effect methods check
    /// it before writing ledColors.
    /// </summary>
    private bool initialized;

    // Array to send to the keyboard thread
    private GCHandle ledColorsHandle;

    // Keyboard communication / LED update thread
    private Thread thread;
    /// <summary>
    /// Non-null only while that effect runs: each coroutine clears its own field when it finishes
    /// and the Off methods clear it when stopping. IsKeyBusy relies on both.
    /// </summary>
    private Coroutine flashCo;
    private Coroutine waveCo;

    /// <summary>
    /// Fill LED array with random colors. no further parameters.
    /// </summary>
    [DllImport("KeyboardLed")]
    public static extern void RandomColorUpdate(int updateInterval, int nKeys);

    /// <summary>
    /// Update the LEDs with the given colors. Already connected to kerboard.
    /// </summary>
    /// <param name="colors">LED values array as pointer</param>
    /// <param name="updateInterval">Update intervall in ms.</param>
    [DllImport("KeyboardLed")]
    public static extern void UpdateKeyboardLeds(IntPtr colors, int updateInterval);

    /// <summary>
    /// Exit LED update thread (no more LED command packets to keyboard).
    /// </summary>
    [DllImport("KeyboardLed")]
    public static extern void StopAll();

    /// <summary>
    /// When false, TurnOnKey, FadeOutKey and TurnOffKey do nothing and Escape is not synthesized;
    /// the External methods ignore this flag.
    /// </summary>
    [NonSerialized]
    public bool keypressFeedback = true;
    /// <summary>
    /// ledColors is row-major: a key at row 3, column 4 uses index 3 * 22 + 4 = 70, out of 6 * 22 =
    /// 132 entries.
    /// </summary>
    public const int MAX_LED_ROW = 6;
    public const int MAX_LED_COLUMN = 22;

    // Colors & fading
    [SerializeField]
    private int ledUpdateInterval = 20;

    [HeaderAttribute("Key press feedback")]
    [SerializeField]
    private Color32 keyPressedColor = new Color32(248, 162, 43, 255);

    /// <summary>
    /// Resting color that fades end on, that BlinkOff restores and that Initialize fills the grid
    /// with.
    /// </summary>
    [SerializeField]
    public Color32 defaultColor = Color.black;

    [SerializeField]
    private float keyReleasedFadeTime = 0.5f;

    /// <summary>
    /// Applied to the thread before it starts.
    /// </summary>
    [SerializeField]
    private ThreadPriority threadPriority = ThreadPriority.AboveNormal;

    // Effect colors
    [SerializeField]
    private Color32 defaultBlinkOnColor = new Color32(255, 255, 255, 255);

    [SerializeField]
    private Color32 defaultFlashOnColor = new Color32(255, 255, 255, 255);

    [HeaderAttribute("Wave")]
    [SerializeField]
    private Color32 defaultWaveOnColor = new Color32(255, 255, 255, 255);

    // Array with r, g, b
    private Color32[] ledColors = new Color32[MAX_LED_ROW * MAX_LED_COLUMN];
    /// <summary>
    /// A key has an entry only while its fade runs: FadeOutKeyCo removes its own entry when done
    /// and every method that stops a fade removes it too, so callers use the entry to tell whether
    /// a key is fading.
    /// </summary>
    private Dictionary<int, Coroutine> keyFadeOutCo = new Dictionary<int, Coroutine>();
    /// <summary>
    /// At most one Blink per key; BlinkOn replaces it and BlinkOff stops it.
    /// </summary>
    private Dictionary<int, Coroutine> keyBlinkCo = new Dictionary<int, Coroutine>();

    /// <summary>
    /// Subscribes the press and release handlers, then pins ledColors so the garbage collector
    /// cannot move it while native code reads it through a raw pointer; the array instance must
    /// therefore never be replaced.
    /// </summary>
    public void Initialize(Keyboard keyboard)
    {
        this.keyboard = keyboard;

        EscapeKey = new Keyboard.Key();
        EscapeKey.row = 0;
        EscapeKey.column = 0;
        EscapeKey.humanName = "Escape";

        keyDownCallback = TurnOnKey;
        keyUpCallback = FadeOutKey;

        keyboard.OnKeyDown += keyDownCallback;
        keyboard.OnKeyUp += keyUpCallback;

        // Send colors to keyboard via serial port as thread
        ledColorsHandle = GCHandle.Alloc(ledColors, GCHandleType.Pinned);
        // The native call receives the pinned pointer and the interval and runs on this thread;
        // the C# side never writes to the keyboard itself.
        thread = new Thread(() => UpdateKeyboardLeds(ledColorsHandle.AddrOfPinnedObject(), ledUpdateInterval));
        thread.Priority = threadPriority;
        thread.Start();

        initialized = true;

        // initialized is set before this call because SetFullLedColor returns early otherwise.
        SetFullLedColor(defaultColor);
    }

    /// <summary>
    /// Turns on key's color for keypress feedback. It will stay turned on until it's turned off.
    /// </summary>
    /// <param name="key">Keyboard key.</param>
    public void TurnOnKey(Keyboard.Key key)
    {
        if (!initialized) {
            return;
        }

        if (keypressFeedback) {
            TurnOffKey(key);
            ledColors[key.row * MAX_LED_COLUMN + key.column] = new Color32(keyPressedColor.r, keyPressedColor.g, keyPressedColor.b, 255);
        }
    }

    /// <summary>
    /// Fades out previously turned on key to its default color.
    /// </summary>
    /// <param name="key">Keyboard key.</param>
    public void FadeOutKey(Keyboard.Key key)
    {
        if (!initialized) {
            return;
        }

        if (keypressFeedback) {
            int keyHash = HashKey(key);

            if (keyFadeOutCo.TryGetValue(keyHash, out Coroutine keyFadeOut)) {
                StopCoroutine(keyFadeOut);
                keyFadeOutCo.Remove(keyHash);
            }

            keyFadeOut = StartCoroutine(
                FadeOutKeyCo(key.row, key.column, keyReleasedFadeTime,
                keyPressedColor.r, keyPressedColor.g, keyPressedColor.b,
                defaultColor.r, defaultColor.g, defaultColor.b));
            keyFadeOutCo[keyHash] = keyFadeOut;
        }
    }

    /// <summary>
    /// Unlike FadeOutKey, this ignores keypressFeedback and takes both colors from the caller. With
    /// overrideExisting false, a fade already running for the key is left alone and the call does
    /// nothing.
    /// </summary>
    public void FadeOutKeyExternal(Keyboard.Key key, Color32 fromColor, Color32 toColor, bool overrideExisting)
    {
        if (!initialized) {
            return;
        }

        int keyHash = HashKey(key);

        if (keyFadeOutCo.TryGetValue(keyHash, out Coroutine keyFadeOut)) {
            if (overrideExisting == false) { // Skip fading out if key is already fading out
                return;
            }

            StopCoroutine(keyFadeOut);
            keyFadeOutCo.Remove(keyHash);
        }

        keyFadeOut = StartCoroutine(FadeOutKeyCo(key.row, key.column, keyReleasedFadeTime,
            fromColor.r, fromColor.g, fromColor.b,
            toColor.r, toColor.g, toColor.b));
        keyFadeOutCo[keyHash] = keyFadeOut;
    }

    public void TurnOnKeyExternal(Keyboard.Key key)
    {
        TurnOnKeyExternal(key, new Color32(keyPressedColor.r, keyPressedColor.g, keyPressedColor.b, 255), true);
    }

    /// <summary>
    /// With overrideExisting false, a fading key keeps its fade and nothing is written; otherwise
    /// the fade is stopped before the color is written.
    /// </summary>
    public void TurnOnKeyExternal(Keyboard.Key key, Color32 color, bool overrideExisting)
    {
        if (!initialized) {
            return;
        }

        if (overrideExisting == false) { // Skip override for keys that are already fading out
            int keyHash = HashKey(key);

            if (keyFadeOutCo.ContainsKey(keyHash)) {
                return;
            }
        }

        TurnOffKey(key);
        ledColors[key.row * MAX_LED_COLUMN + key.column] = color;
    }

    /// <summary>
    /// Turns off previously turned on key to its default color.
    /// </summary>
    /// <param name="key">Keyboard key.</param>
    public void TurnOffKey(Keyboard.Key key)
    {
        if (!initialized) {
            return;
        }

        int keyHash = HashKey(key);
        if (keypressFeedback) {
            if (keyFadeOutCo.TryGetValue(keyHash, out Coroutine keyFadeOut)) {
                StopCoroutine(keyFadeOut);
                keyFadeOutCo.Remove(keyHash);
            }
            ledColors[key.row * MAX_LED_COLUMN + key.column] = new Color32(defaultColor.r, defaultColor.g, defaultColor.b, 255);
        }
    }

    public void TurnOffKeyExternal(Keyboard.Key key)
    {
        TurnOffKeyExternal(key, new Color32(defaultColor.r, defaultColor.g, defaultColor.b, 255));
    }

    /// <summary>
    /// Same as TurnOffKey but ignores keypressFeedback and writes the caller's color as given,
    /// alpha included.
    /// </summary>
    public void TurnOffKeyExternal(Keyboard.Key key, Color32 color)
    {
        if (!initialized) {
            return;
        }

        int keyHash = HashKey(key);
        if (keyFadeOutCo.TryGetValue(keyHash, out Coroutine keyFadeOut)) {
            StopCoroutine(keyFadeOut);
            keyFadeOutCo.Remove(keyHash);
        }
        ledColors[key.row * MAX_LED_COLUMN + key.column] = color;
    }

    /// <summary>
    /// Linear fade per channel, one step per frame, driven by elapsed frame time. Example over 0.5
    /// s from (248, 162, 43) to black: at t = 0.25 the interpolation is 0.5 and the byte casts
    /// truncate to (124, 81, 21).
    /// </summary>
    private IEnumerator FadeOutKeyCo(int row, int column, float fadeTime,
        byte fromR, byte fromG, byte fromB,
        byte toR, byte toG, byte toB)
    {
        float interpolation = 0f;

        Color32 color = Color.black;
        for (float t = 0f; t < fadeTime; t += Time.deltaTime) {
            interpolation = fadeTime > 0 ? t / fadeTime : 1f;
            color.r = (byte)Mathf.Lerp(fromR, toR, interpolation);
            color.g = (byte)Mathf.Lerp(fromG, toG, interpolation);
            color.b = (byte)Mathf.Lerp(fromB, toB, interpolation);
            ledColors[row * MAX_LED_COLUMN + column] = color;
            yield return null;
        }

        // The exact target is written after the loop because truncation and the loop ending before
        // t reaches fadeTime leave the last frame short of it; a fadeTime of 0 or less comes
        // straight here.
        color.r = toR;
        color.g = toG;
        color.b = toB;
        ledColors[row * MAX_LED_COLUMN + column] = color;

        // Removing its own entry marks the key as no longer fading for IsKeyBusy and the External
        // methods.
        keyFadeOutCo.Remove(HashKey(row, column));
    }

    /// <summary>
    /// Waves towards the sides from one key as origin.
    /// </summary>
    /// <param name="key">Origin key.</param>
    public void WaveOn(Keyboard.Key key)
    {
        WaveOn(key, defaultWaveOnColor, defaultColor);
    }

    /// <summary>
    /// Only one wave runs at a time: WaveOff stops the previous one, leaving whatever colors it had
    /// already written.
    /// </summary>
    public void WaveOn(Keyboard.Key key, Color32 waveOnColor, Color32 waveOffColor)
    {
        if (!initialized) {
            return;
        }

        WaveOff();

        waveCo = StartCoroutine(WaveCo(key.row, key.column,
            waveOffColor.r, waveOffColor.g, waveOffColor.b,
            waveOnColor.r, waveOnColor.g, waveOnColor.b));
    }

    public void WaveOff()
    {
        if (!initialized) {
            return;
        }

        if (waveCo != null) {
            StopCoroutine(waveCo);
            waveCo = null;
        }
    }

    /// <summary>
    /// Paints square rings at growing Chebyshev distance d around the origin, one ring per frame,
    /// first in the on color, then again from d = 1 in the off color; the origin key itself is
    /// never written. dl is the largest distance to a grid edge: origin row 2, column 5 gives
    /// max(2, 4, 5, 17) = 17, so d runs 1 to 16.
    /// </summary>
    private IEnumerator WaveCo(int row, int column, byte fromR, byte fromG, byte fromB, byte toR, byte toG, byte toB)
    {
        int originKeyHash = HashKey(row, column);

        // Wave in
        Color32 color = new Color32(0, 0, 0, 255);
        for (int d = 1, dl = Mathf.Max(Mathf.Max(row, MAX_LED_ROW - row), Mathf.Max(column, MAX_LED_COLUMN - column)); d < dl; ++d) {
            for (int y = Mathf.Clamp(row - d, 0, MAX_LED_ROW - 1), yl = row + d; y <= yl && y < MAX_LED_ROW; ++y) {
                for (int x = Mathf.Clamp(column - d, 0, MAX_LED_COLUMN - 1), xl = column + d; x <= xl && x < MAX_LED_COLUMN; ++x) {
                    // Only cells on the ring boundary are painted. On an inner row the else branch
                    // sets x to xl - 1, so the loop increment lands on the ring's right edge and
                    // skips its interior; with d = 1 around column 5 it paints x = 4 and jumps to
                    // x = 6.
                    if ((Mathf.Abs(x - column) == d && Mathf.Abs(y - row) <= d)
                    || (Mathf.Abs(y - row) == d && Mathf.Abs(x - column) <= d)) {
                        color.r = toR;
                        color.g = toG;
                        color.b = toB;
                        ledColors[y * MAX_LED_COLUMN + x] = color;
                    }
                    else {
                        x = xl - 1;
                    }
                }
            }
            yield return null;
        }

        // Wave out
        for (int d = 1, dl = Mathf.Max(Mathf.Max(row, MAX_LED_ROW - row), Mathf.Max(column, MAX_LED_COLUMN - column)); d < dl; ++d) {
            for (int y = Mathf.Clamp(row - d, 0, MAX_LED_ROW - 1), yl = row + d; y <= yl && y < MAX_LED_ROW; ++y) {
                for (int x = Mathf.Clamp(column - d, 0, MAX_LED_COLUMN - 1), xl = column + d; x <= xl && x < MAX_LED_COLUMN; ++x) {
                    if ((Mathf.Abs(x - column) == d && Mathf.Abs(y - row) <= d)
                    || (Mathf.Abs(y - row) == d && Mathf.Abs(x - column) <= d)) {
                        color.r = fromR;
                        color.g = fromG;
                        color.b = fromB;
                        ledColors[y * MAX_LED_COLUMN + x] = color;
                    }
                    else {
                        x = xl - 1;
                    }
                }
            }
            yield return null;
        }
        waveCo = null;
    }

    private class WaveKeyState
    {
        public int row;
        public int column;
        public float time;
        public bool leaked;

        public WaveKeyState(int row, int column, float time = 0f)
        {
            this.row = row;
            this.column = column;
            this.time = time;
        }
    }

    public void FlashOn()
    {
        FlashOn(defaultFlashOnColor, defaultColor);
    }

    /// <summary>
    /// Stops any previous flash first, so a new one always starts from the beginning of the curve.
    /// </summary>
    public void FlashOn(Color32 flashOnColor, Color32 flashOffColor)
    {
        if (!initialized) {
            return;
        }

        FlashOff();

        flashCo = StartCoroutine(FlashCo(flashOffColor.r, flashOffColor.g, flashOffColor.b, flashOnColor.r, flashOnColor.g, flashOnColor.b));
    }

    public void FlashOff()
    {
        if (!initialized) {
            return;
        }

        if (flashCo != null) {
            StopCoroutine(flashCo);
            flashCo = null;
        }
    }

    /// <summary>
    /// Every LED gets the same color each frame, writing over whatever per-key effects wrote. The
    /// loop ends without a final write, so the LEDs keep the last frame's color; clearing flashCo
    /// then lets waiting Blink coroutines resume.
    /// </summary>
    private IEnumerator FlashCo(byte fromR, byte fromG, byte fromB, byte toR, byte toG, byte toB)
    {
        Color32 color = new Color32(0, 0, 0, 255);
        for (float t = 0, duration = flash.keys[flash.length - 1].time; t < duration; t += Time.deltaTime) {
            color.r = (byte)Mathf.Lerp(fromR, toR, flash.Evaluate(t));
            color.g = (byte)Mathf.Lerp(fromG, toG, flash.Evaluate(t));
            color.b = (byte)Mathf.Lerp(fromB, toB, flash.Evaluate(t));
            SetFullLedColor(color);
            yield return null;
        }

        flashCo = null;
    }

    public void BlinkOn(Keyboard.Key key)
    {
        BlinkOn(key, defaultBlinkOnColor, defaultColor);
    }

    /// <summary>
    /// BlinkOff first stops the key's current blink and resets it to defaultColor, so a key never
    /// runs two Blink coroutines.
    /// </summary>
    public void BlinkOn(Keyboard.Key key, Color32 blinkOnColor, Color32 blinkOffColor)
    {
        if (!initialized) {
            return;
        }

        BlinkOff(key);

        Coroutine keyBlinkCo = StartCoroutine(Blink(key.row, key.column,
            blinkOffColor.r, blinkOffColor.g, blinkOffColor.b,
            blinkOnColor.r, blinkOnColor.g, blinkOnColor.b));
        int keyHash = HashKey(key);
        this.keyBlinkCo[keyHash] = keyBlinkCo;
    }

    /// <summary>
    /// Restores defaultColor, not the blinkOffColor passed to BlinkOn.
    /// </summary>
    public void BlinkOff(Keyboard.Key key)
    {
        if (!initialized) {
            return;
        }

        int keyHash = HashKey(key);
        if (keyBlinkCo.TryGetValue(keyHash, out Coroutine keyBlinkOn)) {
            StopCoroutine(keyBlinkOn);
            keyBlinkCo.Remove(keyHash);
        }
        ledColors[key.row * MAX_LED_COLUMN + key.column] = new Color32(defaultColor.r, defaultColor.g, defaultColor.b, 255);
    }

    /// <summary>
    /// Runs until BlinkOff stops it. t wraps modulo the curve's last key time; with a 1 s loop, t =
    /// 0.98 plus a 0.05 s frame becomes 0.03.
    /// </summary>
    private IEnumerator Blink(int row, int column, byte fromR, byte fromG, byte fromB, byte toR, byte toG, byte toB)
    {
        float loopDuration = blink.keys[blink.length - 1].time;
        int keyHash = HashKey(row, column);
        Color32 color = new Color32(0, 0, 0, 255);
        for (float t = 0f; ; t = (t + Time.deltaTime) % loopDuration) {
            // While the key is fading or any flash or wave runs, the blink writes nothing, waits
            // until all have finished and restarts from the start of its curve.
            if (IsKeyBusy(keyHash)) {
                yield return new WaitUntil(() => !IsKeyBusy(keyHash));
                t = 0f;
            }
            else {
                color.r = (byte)Mathf.Lerp(fromR, toR, blink.Evaluate(t));
                color.g = (byte)Mathf.Lerp(fromG, toG, blink.Evaluate(t));
                color.b = (byte)Mathf.Lerp(fromB, toB, blink.Evaluate(t));
                ledColors[row * MAX_LED_COLUMN + column] = color;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Sets all LEDs to same with that color without any effects.
    /// </summary>
    /// <param name="color">Target color.</param>
    public void SetFullLedColor(Color32 color)
    {
        if (!initialized) {
            return;
        }

        for (int row = 0; row < MAX_LED_ROW; ++row) {
            for (int column = 0; column < MAX_LED_COLUMN; ++column) {
                ledColors[row * MAX_LED_COLUMN + column] = color;
            }
        }
    }

    /// <summary>
    /// Writes defaultColor to every LED; SetFullLedColorOff below does the same.
    /// </summary>
    public void SetFullLedColor()
    {
        if (!initialized) {
            return;
        }

        for (int row = 0; row < MAX_LED_ROW; ++row) {
            for (int column = 0; column < MAX_LED_COLUMN; ++column) {
                ledColors[row * MAX_LED_COLUMN + column] = defaultColor;
            }
        }
    }

    public void SetFullLedColorOff()
    {
        if (!initialized) {
            return;
        }

        for (int row = 0; row < MAX_LED_ROW; ++row) {
            for (int column = 0; column < MAX_LED_COLUMN; ++column) {
                ledColors[row * MAX_LED_COLUMN + column] = defaultColor;
            }
        }
    }

    private bool IsKeyBusy(Keyboard.Key key)
    {
        return IsKeyBusy(HashKey(key));
    }

    /// <summary>
    /// A key counts as busy when it is fading or when any flash or wave is running, since those
    /// write over many keys at once.
    /// </summary>
    private bool IsKeyBusy(int keyHash)
    {
        return keyFadeOutCo.ContainsKey(keyHash) || flashCo != null || waveCo != null;
    }

    private int HashKey(Keyboard.Key key)
    {
        return HashKey(key.row, key.column);
    }

    /// <summary>
    /// Unique while row stays below 100: row 2, column 5 gives 502.
    /// </summary>
    private int HashKey(int row, int column)
    {
        return 100 * column + row;
    }

    /// <summary>
    /// The press is signalled on Escape's first down frame only, and the release is detected by
    /// EscapeKey.isDown still set while the keyboard reports Escape up, so each press yields one
    /// TurnOnKey and one FadeOutKey.
    /// </summary>
    private void Update()
    {
        if (!initialized) {
            return;
        }

        if (keypressFeedback) {
            // HACK: Bypasses Keyboard key registration check to have Escape in LEDs for ClockSetting
            if (keyboard.IsEscapeFirstDownFrame) {
                EscapeKey.isDown = true;
                keyDownCallback(EscapeKey);
            }
            else if (EscapeKey.isDown && !keyboard.IsEscapeDown) {
                EscapeKey.isDown = false;
                keyUpCallback(EscapeKey);
            }
        }
    }

    /// <summary>
    /// StopAll ends native LED updates. keyboard is null if Initialize never ran, and then
    /// unsubscribing and interrupting the thread are skipped.
    /// </summary>
    private void OnDisable()
    {
        StopAll();

        if (keyboard != null) {
            keyboard.OnKeyDown -= keyDownCallback;
            keyboard.OnKeyUp -= keyUpCallback;
            thread.Interrupt();
        }
    }
}
