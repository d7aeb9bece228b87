using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using WwiseFake;
using static WwiseFake.Music;

namespace KeyboardSports
{
    /// <summary>
    /// The game's music and sound effects. The first one initialised is kept across scene loads, so
    /// the music goes on from scene to scene; one that comes later with another scene's Loader
    /// removes itself. Playlists and transitions are asked for by name and handed on to the
    /// MusicPlayer.
    /// </summary>
    public class AudioManager : KeyboardSportsSingleton<AudioManager>
    {
        /// <summary>
        /// Playlists and single segments are read from wwise.xml by Initialize; the transitions are
        /// set in the inspector.
        /// </summary>
        public Music music;

        public SoundEffectPlayer shortEffects;
        public SoundEffectPlayer voices;

        [SerializeField] private AudioMixerGroup musicMixerGroup;
        [SerializeField] private AudioMixerGroup distortedMusicMixerGroup;

        private MusicPlayer musicPlayer;
        private int startScene;

        public void Initialize()
        {
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            // Only a root object can be kept across scene loads.
            transform.parent = null;
            DontDestroyOnLoad(gameObject);
            startScene = SceneManager.GetActiveScene().buildIndex;

            music.Load();

            shortEffects = new SoundEffectPlayer(transform);
            voices = new SoundEffectPlayer(transform);

            musicPlayer = gameObject.AddComponent<MusicPlayer>();
            musicPlayer.Initialize(musicMixerGroup, distortedMusicMixerGroup);
        }

        public void LoadPlaylistFromName(string playlistName)
        {
            var playlist = PlaylistFromName(playlistName);
            if (playlist != null && !playlist.isLoaded)
            {
                musicPlayer.LoadPlaylist(playlist);
            }
        }

        public void StartPlaylistFromName(string playlistName)
        {
            var playlist = PlaylistFromName(playlistName);
            if (playlist != null)
            {
                musicPlayer.StartCoroutine(musicPlayer.Play(playlist));
            }
        }

        /// <summary>
        /// For levels whose music was started by the scene before them: only when the game started
        /// in this scene does the level start it itself.
        /// </summary>
        public void StartPlaylistFromNameIfStartScene(string playlistName)
        {
            if (SceneManager.GetActiveScene().buildIndex == startScene)
            {
                StartPlaylistFromName(playlistName);
            }
        }

        public void StopPlaylistFromName(string playlistName, float fadeOutSeconds = 0)
        {
            var playlist = PlaylistFromName(playlistName);
            if (playlist != null && playlist.isPlaying)
            {
                musicPlayer.StartCoroutine(musicPlayer.StopPlayList(playlist, fadeOutSeconds));
            }
        }

        public void StopAllPlaylists(float fadeOutSeconds)
        {
            foreach (var playlist in music.music)
            {
                if (playlist.isPlaying)
                {
                    musicPlayer.StartCoroutine(musicPlayer.StopPlayList(playlist, fadeOutSeconds));
                }
            }
        }

        public void StartTransition(string transitionName)
        {
            musicPlayer.StartCoroutine(musicPlayer.Transition(transitionName));
        }

        /// <summary>
        /// Loads the playlist the transition goes to; its bridge segment is one of the single
        /// segments, which Initialize has loaded.
        /// </summary>
        public void LoadTransition(string transitionName)
        {
            var transition = musicPlayer.transitionFromName(transitionName);
            if (transition == null)
            {
                Debug.Log("Transition not found: " + transitionName);
                return;
            }
            if (transition.destinationPlaylist != string.Empty)
            {
                LoadPlaylistFromName(transition.destinationPlaylist);
            }
        }

        public void SetTrackRTPC(string playlistName, string trackName, float value)
        {
            var playlist = PlaylistFromName(playlistName);
            if (playlist != null)
            {
                musicPlayer.SetTrackRTPC(playlist, trackName, value);
            }
        }

        private MusicPlayList PlaylistFromName(string playlistName)
        {
            var playlist = musicPlayer.GetPlaylistFromName(playlistName);
            if (playlist == null)
            {
                Debug.LogWarning("Playlist not found: " + playlistName);
            }
            return playlist;
        }
    }
}
