using System.Collections.Generic;
using KeyboardSports;
using UnityEngine;
using WwiseFake;

/// <summary>
/// The objects of the scene "00 Splash", made from the game's own classes as TitleScene makes the
/// title's. Art is a blank placeholder: the renderers have no sprite, and humbleOriginal's
/// material no movie texture, so the splash takes its no-movie branch.
/// </summary>
public static class SplashScene
{
    /// <summary>
    /// The AudioManager's inspector transitions: the title's "menu_to_sport" goes from "title" to
    /// "sport", exiting the title at the next bar.
    /// </summary>
    static List<Music.MusicTransition> Transitions()
    {
        return new List<Music.MusicTransition>
        {
            new Music.MusicTransition
            {
                name = "menu_to_sport",
                sourcePlaylist = "title",
                destinationPlaylist = "sport",
                exitSourceAt = Music.exitType.NextBar,
                transitionSegment = string.Empty,
            },
        };
    }

    /// <summary>
    /// Builds the scene; its Loader's AudioManager is the one kept across scenes. The splash
    /// starts the title's music and then loads the title scene.
    /// </summary>
    public static void Build()
    {
        TitleScene.Loader(Transitions());

        var solteria = new GameObject("Solteria").AddComponent<SpriteRenderer>();
        var humble = new GameObject("HumblePresents").AddComponent<SpriteRenderer>();
        var humbleOriginal = new GameObject("HumbleOriginal").AddComponent<MeshRenderer>();

        var splash = TitleScene.Inactive("Splash");
        splash.AddComponent<AudioSource>();
        var component = splash.AddComponent<SplashScreenSimple>();
        TitleScene.Set(component, "playlist", "title");
        TitleScene.Set(component, "solteriaRend", solteria);
        TitleScene.Set(component, "humbleRend", humble);
        TitleScene.Set(component, "humbleOriginal", humbleOriginal);
        splash.SetActive(true);
    }
}
