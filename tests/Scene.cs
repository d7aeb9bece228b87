using System.Reflection;
using KeyboardSports;
using UnityEngine;

/// <summary>
/// Builds the objects a level's scene holds, as its inspector would have them set.
/// </summary>
public static class Scene
{
    public static Keyboard Keyboard(string layout = "windows_default")
    {
        var keyboard = new Keyboard(new DefaultKeyboardInput());
        keyboard.Load(Resources.Load<TextAsset>("KeyboardLayouts/" + layout).text);
        return keyboard;
    }

    /// <summary>
    /// A KeyboardVisualizer whose key prefab is a blank placeholder: a body (MeshRenderer,
    /// MeshFilter) and a KeyboardHighlight child with its ParticleSystem and renderers.
    /// Initialised with the keyboard when one is given.
    /// </summary>
    public static KeyboardVisualizer Visualizer(Keyboard keyboard = null)
    {
        var key = new GameObject("KeyPrefab");
        key.SetActive(false);
        var body = new GameObject("Body");
        body.transform.parent = key.transform;
        body.AddComponent<MeshRenderer>();
        body.AddComponent<MeshFilter>();
        var highlight = new GameObject("Highlight");
        highlight.transform.parent = key.transform;
        highlight.AddComponent<ParticleSystem>();
        var look = highlight.AddComponent<MeshRenderer>();
        var kh = highlight.AddComponent<KeyboardHighlight>();
        Set(kh, "highlightRenderer", look);
        Set(kh, "highlightGrayRenderer", look);
        key.SetActive(true);

        var go = new GameObject("KeyboardVisualizer");
        go.SetActive(false);
        var kv = go.AddComponent<KeyboardVisualizer>();
        Set(kv, "buttonPrefab", key.transform);
        go.SetActive(true);
        if (keyboard != null)
        {
            kv.Initialize(keyboard);
        }
        return kv;
    }

    /// <summary>
    /// A Player with its movement and a Rigidbody without gravity; the level calls Initialize.
    /// </summary>
    public static Player Player<TMovement>() where TMovement : AbstractPlayerMovement
    {
        var go = new GameObject("Player");
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<TMovement>();
        return go.AddComponent<Player>();
    }

    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
