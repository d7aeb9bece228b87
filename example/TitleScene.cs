using System.Collections.Generic;
using System.Reflection;
using KeyboardSports;
using UnityEngine;
using WwiseFake;

/// <summary>
/// The objects of the scene "0 Title", made from the game's own classes as the engine would load
/// them: each object is made inactive, its inspector fields are set, and it is then activated, so
/// Awake sees the fields set. Art is a blank placeholder.
/// </summary>
public static class TitleScene
{
    /// <summary>
    /// Builds the scene; the Loader comes last, since its Awake starts the game and initialises
    /// the levels it finds.
    /// </summary>
    public static Player Build()
    {
        var keyboardVisualizer = KeyboardVisualizer();
        var player = Player();
        var led = new GameObject("KeyboardLed").AddComponent<KeyboardLed>();
        var moveOutPos = new GameObject("MoveOutPos").transform;
        moveOutPos.position = new Vector3(17f, 0f, -3f);

        var level = Inactive("TitleLevel").AddComponent<TitleLevel>();
        Set(level, "ledControl", led);
        Set(level, "musicPlaylist", "title");
        Set(level, "KeyboardVisualizer", keyboardVisualizer);
        Set(level, "player", player);
        Set(level, "moveOutPos", moveOutPos);
        level.gameObject.SetActive(true);

        Loader();
        return player;
    }

    /// <summary>
    /// As in every scene of the game: a Loader with the AudioManager as its child, given the
    /// transitions set in its inspector, if any. Activating it starts the game in this scene.
    /// </summary>
    public static Loader Loader(List<Music.MusicTransition> transitions = null)
    {
        var loader = Inactive("Loader");
        var audio = new GameObject("AudioManager");
        audio.transform.parent = loader.transform;
        var audioManager = audio.AddComponent<AudioManager>();
        if (transitions != null) audioManager.music.transitions = transitions;
        var component = loader.AddComponent<Loader>();
        loader.SetActive(true);
        return component;
    }

    /// <summary>
    /// A KeyboardVisualizer whose key prefab is a blank placeholder carrying what it looks up: a
    /// body with a MeshRenderer and MeshFilter, and a KeyboardHighlight child with its
    /// ParticleSystem and renderers.
    /// </summary>
    public static KeyboardVisualizer KeyboardVisualizer()
    {
        var key = Inactive("Key");
        var body = new GameObject("Body");
        body.transform.parent = key.transform;
        body.AddComponent<MeshRenderer>();
        body.AddComponent<MeshFilter>();
        var highlight = new GameObject("Highlight");
        highlight.transform.parent = key.transform;
        highlight.AddComponent<ParticleSystem>();
        var highlightRenderer = highlight.AddComponent<MeshRenderer>();
        var keyboardHighlight = highlight.AddComponent<KeyboardHighlight>();
        Set(keyboardHighlight, "highlightRenderer", highlightRenderer);
        Set(keyboardHighlight, "highlightGrayRenderer", highlightRenderer);
        key.SetActive(true);

        var keyboardVisualizer = Inactive("KeyboardVisualizer").AddComponent<KeyboardVisualizer>();
        Set(keyboardVisualizer, "buttonPrefab", key.transform);
        keyboardVisualizer.gameObject.SetActive(true);
        return keyboardVisualizer;
    }

    /// <summary>
    /// The player: a Rigidbody without gravity (the keyboard would hold it up), a PlayerMovement
    /// that walks the keyboard graph and stops at its target, and a PlayerAnimator with placeholder clips.
    /// </summary>
    public static Player Player()
    {
        var go = Inactive("Player");
        go.AddComponent<Rigidbody>().useGravity = false;
        var movement = go.AddComponent<PlayerMovement>();
        movement.isUsingPathFinder = true;
        movement.isStoppingAtTarget = true;
        movement.runSpeed = 4f;
        var animator = go.AddComponent<PlayerAnimator>();
        animator.anim = go.GetComponent<Animation>();
        foreach (var clip in new[] { "idle", "walk", "sit", "fall" })
        {
            Set(animator, clip, new AnimationClip { name = clip });
        }
        Set(animator, "runClips", new List<AudioClip> { Resources.Load<AudioClip>("SFX/silence") });
        var player = go.AddComponent<Player>();
        go.SetActive(true);
        return player;
    }

    public static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
