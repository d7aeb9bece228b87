using System.Collections.Generic;
using System.Linq;
using KeyboardSports;
using UnityEngine;
using UnityEngine.SceneManagement;
using WwiseFake;
using Xunit;

public class AudioTests : GameTest
{
    // As in the game: the AudioManager is a child of the scene's Loader.
    static AudioManager StartAudio()
    {
        var audio = new GameObject("Audio").AddComponent<AudioManager>();
        audio.transform.parent = new GameObject("Loader").transform;
        audio.Initialize();
        return audio;
    }

    static Music.MusicPlayList Title(AudioManager audio) => audio.music.music.Single(p => p.name == "title");

    [Fact]
    public void PlaylistStartedByNameLoopsItsTrackUntilStopped()
    {
        var audio = StartAudio();
        var track = Title(audio).Segments[0].tracks[0];

        audio.StartPlaylistFromName("title");
        EngineHost.RunSeconds(3);
        Assert.Contains(track.sources, s => s.isPlaying && s.clip == track.clip && track.clip.name == "silence");

        audio.StopPlaylistFromName("title");
        EngineHost.RunSeconds(3);
        Assert.DoesNotContain(track.sources, s => s.isPlaying);
    }

    [Fact]
    public void TransitionLoadsItsDestinationAndUnknownNamesAreLogged()
    {
        var audio = StartAudio();
        audio.music.transitions.Add(new Music.MusicTransition { name = "to_title", destinationPlaylist = "title" });
        audio.music.transitions.Add(new Music.MusicTransition { name = "title_out", sourcePlaylist = "title", destinationPlaylist = "" });

        audio.LoadTransition("to_title");
        audio.StartPlaylistFromName("nope");
        audio.StartTransition("nope");
        audio.StartTransition("title_out");
        EngineHost.Frame();

        Assert.True(Title(audio).isLoaded);
        Assert.Contains("Playlist not found: nope", Log);
        Assert.Contains("Transition not found: nope", Log);
        Assert.Contains("No transition, source not playing. Starting directly", Log);
        Assert.DoesNotContain(Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void FirstAudioManagerIsKeptAndStartsStartSceneMusicOnlyThere()
    {
        var audio = StartAudio();
        audio.StartPlaylistFromNameIfStartScene("title");
        Assert.True(Title(audio).isPlaying);
        audio.StopAllPlaylists(0);

        SceneManager.LoadScene(2);
        EngineHost.Frame();
        var later = StartAudio();
        EngineHost.Frame();
        AudioManager.Instance.StartPlaylistFromNameIfStartScene("title");

        Assert.True(audio);
        Assert.False(later);
        Assert.False(Title(audio).isPlaying);
    }

    [Fact]
    public void EffectsDontRepeatARestrictedClipAndHandBackTheSetUpSource()
    {
        var effects = StartAudio().shortEffects;
        var clips = new List<AudioClip> { new AudioClip(), new AudioClip(), new AudioClip() };
        AudioClip last = null;
        for (int i = 0; i < 30; i++)
        {
            var clip = effects.Play(clips, null, true).clip;
            Assert.NotSame(last, clip);
            last = clip;
        }

        var silence = Resources.Load<AudioClip>("SFX/silence");
        var first = effects.Play(silence, s => s.volume = 0.5f);
        var second = effects.Play(silence);
        Assert.True(first.isPlaying);
        Assert.Equal(0.5f, first.volume);
        Assert.NotSame(first, second);

        EngineHost.RunSeconds(2.5f);
        var reused = effects.Play(silence);
        Assert.Same(first, reused);
        Assert.Equal(1f, reused.volume);
    }
}
