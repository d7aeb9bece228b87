/*
 * Builds an in-memory model of the music setup from the XML text asset "wwise": playlists with
 * their segments, tracks, tempo, filter settings and loop counts, plus stand-alone segments found
 * under switch containers. Load parses the document once per process and hands each MusicSegment
 * element to ParseSegment, which converts millisecond values to seconds and derives each track's
 * start offset and volume. The nested serializable classes only hold the parsed data. Audio clips
 * are not loaded during parsing; MusicTrack.LoadClip has to be called on each track afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Linq;
using System.IO;
using System.Globalization;

namespace WwiseFake
{
  [System.Serializable]
  public class Music
  {
    public enum exitType
    {
      Immediate,
      NextBar,
      NextBeat,
      ExitCue,
      ImmediateOnEntry
    }

    /// <summary>
    /// Static, so it is shared by every Music instance: only the first Load call in the process
    /// parses, and later calls on any instance return at once, leaving that instance's lists as
    /// they are.
    /// </summary>
    static bool didLoadFiles = false;

    public List<MusicTransition> transitions = null;
    public List<MusicSegment> singleSegments = null;

    [Serializable]
    public class MusicTrack
    {
      public string name;
      public string filename;
      public AudioClip clip;
      public float volume;
      public double playAt;      // when into the segment the track has to start playing, example track will have a section with content and a section with silence
      public double beginTrimOffset; // start playing from here
      public double endTrimOffset; // play to here
      public float fadeIn;
      public float fadeOut;
      public double startOffset; // when to start playing

      public AudioSource[] sources;
      public int sourceIndex;

      /// <summary>
      /// Drops everything from the first dot onward and loads the rest from the Resources folder
      /// "SFX"; for example "Theme.wav" becomes "SFX/Theme", and "a.b.wav" becomes "SFX/a". Unity's
      /// Resources.Load leaves clip null when nothing is found at that path.
      /// </summary>
      public void LoadClip()
      {
        var splitted = filename.Split('.');
        string newFn = splitted[0];
        clip = Resources.Load<AudioClip>("SFX/" + newFn);
      }
    }

    [Serializable]
    public class MusicTransition
    {
      public string name;
      public string sourcePlaylist;
      public string destinationPlaylist;

      public exitType exitSourceAt;
      public bool playPostExit;
      public bool fadeOut;
      public bool playPreEntry;
      public bool fadeIn;
      public string transitionSegment;
      public bool playTransitionPreEntry;
      public bool transitionFadeIn;
      public bool transitionFadeOut;
      public bool playerTransitionPostExit;
    }

    [Serializable]
    public class MusicSegment
    {
      public string name;
      public List<MusicTrack> tracks;
      public double entryCue;
      public double exitCue;
      public int loopCount;
    }

    [Serializable]
    public class MusicPlayList
    {
      public string name;
      public List<MusicSegment> Segments;
      public int loopCount;
      public bool randomizeOrder;
      public MusicSegment lastPlayedSegment;
      public float volume;
      public bool isPlaying;
      public bool isLoaded;
      public bool isMute;
      public int lowpass;
      public int highpass;
      public double tempo;
      public int beatsPerBar;
      public double startEntryCueTime;
      public bool isStopping;

      /// <summary>
      /// Seconds per beat; a tempo of 120 gives 0.5. If Load found no Tempo property, tempo stays 0
      /// and the double division gives positive infinity.
      /// </summary>
      public double GetBeatLength()
      {
        return 60.0 / tempo;
      }
    }

    [SerializeField]
    public List<MusicPlayList> music = null;

    /// <summary>
    /// Divisors that turn the XML's millisecond values into seconds, one for double fields and one
    /// for float fields.
    /// </summary>
    double msTos = 1000.0;
    float msTosf = 1000.0f;

    public void Load()
    {
      // Set before parsing begins, so a parse that throws partway still counts as loaded.
      if (didLoadFiles)
      {
        return;
      }
      didLoadFiles = true;

      music = new List<MusicPlayList>();

      var wwiseXml = Resources.Load<TextAsset>("wwise").text;
      var xmlDoc = new XmlDocument();
      xmlDoc.LoadXml(wwiseXml);

      // Get all single segments
      singleSegments = new List<MusicSegment>();
      // Only segments that are direct children of a switch container's ChildrenList count as
      // single segments; playlist segments are gathered separately below.
      var xmlMusicSegments = xmlDoc.SelectNodes("//WorkUnit/ChildrenList/MusicSwitchContainer/ChildrenList/MusicSegment");
      foreach (XmlNode xmlSingleSegment in xmlMusicSegments)
      {
        var newSingleSegment = ParseSegment(xmlSingleSegment);
        singleSegments.Add(newSingleSegment);
      }

      // Get all playlists
      var xmlMusicPlaylists = xmlDoc.SelectNodes("//MusicPlaylistContainer");
      foreach (XmlNode xmlMusicPlaylist in xmlMusicPlaylists)
      {
        var playlist = new MusicPlayList();

        playlist.Segments = new List<MusicSegment>();

        playlist.name = xmlMusicPlaylist.Attributes.GetNamedItem("Name").InnerText;
        playlist.loopCount = 1;
        // The descendant search can also match a Tempo property nested deeper, such as one inside
        // a child segment, if the container itself has none.
        var tempo = xmlMusicPlaylist.SelectSingleNode(".//Property[@Name='Tempo']");
        if (tempo != null)
        {
          playlist.tempo = double.Parse(tempo.Attributes["Value"].InnerText, CultureInfo.InvariantCulture); 
        }
        playlist.beatsPerBar = 4;
        var beat = xmlMusicPlaylist.SelectSingleNode(".//Property[@Name='TimeSignatureUpper']");
        if (beat != null)
        {
          // Parsed with the current culture, unlike the tempo; the value defaults to 4 beats per
          // bar when the property is missing.
          playlist.beatsPerBar = int.Parse(beat.Attributes["Value"].InnerText);
        }

        var lowpassNode = xmlMusicPlaylist.SelectSingleNode("./PropertyList/Property[@Name='Lowpass']");
        if (lowpassNode != null)
        {
          // The stored number is multiplied by 1000, so a Value of 5 becomes 5000. The filter
          // stays 0 when the property is absent.
          playlist.lowpass = int.Parse(lowpassNode.SelectSingleNode(".//Value").InnerText) * 1000;
        }
        var highpass = xmlMusicPlaylist.SelectSingleNode("./PropertyList/Property[@Name='Highpass']");
        if (highpass != null)
        {
          playlist.highpass = int.Parse(highpass.SelectSingleNode(".//Value").InnerText) * 1000;
        }

        // Collects every MusicSegment below the container at any depth, in document order, before
        // the playlist items are read.
        var xmlPlaylistSegments = xmlMusicPlaylist.SelectNodes(".//MusicSegment");
        foreach (XmlNode xmlSegment in xmlPlaylistSegments)
        {
          playlist.Segments.Add(ParseSegment(xmlSegment));
        }

        var playlistPlaylists = xmlMusicPlaylist.SelectSingleNode(".//Playlist");
        // Each inner playlist item refers to one segment by name. Every parsed segment with that
        // name gets the item's loop count, so if two items name the same segment, the later item's
        // value wins.
        var sequences = playlistPlaylists.SelectNodes("./MusicPlaylistItem/ChildrenList/MusicPlaylistItem");
        foreach (XmlNode xmlMusicPlaylistItem in sequences)
        {
          var xmlMusicSegmentRef = xmlMusicPlaylistItem.SelectSingleNode(".//SegmentRef");
          string musicSegmentName = xmlMusicSegmentRef.Attributes.GetNamedItem("Name").InnerText;
          foreach (MusicSegment ms in playlist.Segments)
          {
            if (ms.name == musicSegmentName)
            {
              // Reset to 1 before the optional LoopCount property is read, so an item without the
              // property gives one pass. Segments that no item names keep the default of 0.
              ms.loopCount = 1;
              var playlistItemPlaylists = xmlMusicPlaylistItem.SelectSingleNode(".//Property[@Name='LoopCount']");
              if (playlistItemPlaylists != null)
              {
                ms.loopCount = int.Parse(playlistItemPlaylists.Attributes.GetNamedItem("Value").InnerText);
              }
            }
          }
        }
        // The loop count of the outer playlist item applies to the whole playlist; without it the
        // playlist keeps the 1 set above.
        var loopCountNode = playlistPlaylists.SelectSingleNode("./MusicPlaylistItem/PropertyList/Property[@Name='LoopCount']");
        if (loopCountNode != null)
        {
          playlist.loopCount = int.Parse(loopCountNode.Attributes.GetNamedItem("Value").InnerText);
        }

        music.Add(playlist);
      }
    }

    MusicSegment ParseSegment(XmlNode xmlSegment)
    {
      var newSegment = new MusicSegment();
      newSegment.name = xmlSegment.Attributes.GetNamedItem("Name").InnerText;
      newSegment.tracks = new List<MusicTrack>();

      // Tracks are MusicTrack elements exactly two levels down, under any child element of the
      // segment.
      var xmlTracks = xmlSegment.SelectNodes("./*/MusicTrack");
      foreach (XmlNode xmlTrack in xmlTracks)
      {
        var newTrack = new MusicTrack();
        newTrack.name = xmlTrack.Attributes.GetNamedItem("Name").InnerText;
        newTrack.filename = xmlTrack.SelectSingleNode(".//AudioFile").InnerText;
        newTrack.playAt = 0.0;
        var playAtNode = xmlTrack.SelectSingleNode(".//Property[@Name='PlayAt']");
        if (playAtNode != null)
        {
          // Millisecond values become seconds; a PlayAt of 1500 gives 1.5. Properties that are
          // missing leave the trim offsets and fades at 0.
          newTrack.playAt = double.Parse(playAtNode.Attributes.GetNamedItem("Value").InnerText, CultureInfo.InvariantCulture) / msTos;
        }
        var beginTrimOffsetNode = xmlTrack.SelectSingleNode(".//Property[@Name='BeginTrimOffset']");
        if (beginTrimOffsetNode != null)
        {
          newTrack.beginTrimOffset = double.Parse(beginTrimOffsetNode.Attributes.GetNamedItem("Value").InnerText, CultureInfo.InvariantCulture) / msTos;
        }
        var endTrimOffsetNode = xmlTrack.SelectSingleNode(".//Property[@Name='EndTrimOffset']");
        if (endTrimOffsetNode != null)
        {
          newTrack.endTrimOffset = double.Parse(endTrimOffsetNode.Attributes.GetNamedItem("Value").InnerText, CultureInfo.InvariantCulture) / msTos;
        }
        var fadeInDurationNode = xmlTrack.SelectSingleNode(".//Property[@Name='FadeInDuration']");
        if (fadeInDurationNode != null)
        {
          newTrack.fadeIn = float.Parse(fadeInDurationNode.Attributes.GetNamedItem("Value").InnerText, CultureInfo.InvariantCulture) / msTosf;
        }
        var fadeOutDurationNode = xmlTrack.SelectSingleNode(".//Property[@Name='FadeOutDuration']");
        if (fadeOutDurationNode != null)
        {
          newTrack.fadeOut = float.Parse(fadeOutDurationNode.Attributes.GetNamedItem("Value").InnerText, CultureInfo.InvariantCulture) / msTosf;
        }
        var trackVolumeNode = xmlTrack.SelectSingleNode(".//Property[@Name='Volume']/ValueList/Value");
        newTrack.volume = 0.5f;
        if (trackVolumeNode != null)
        {
          // Maps the stored value around a base of 0.5: a Value of 0 gives 0.5, -6 gives 0.44, and
          // 50 gives 1.0. No clamp is applied.
          newTrack.volume = 0.5f + (float.Parse(trackVolumeNode.InnerText, CultureInfo.InvariantCulture) / 100.0f);
        }

        // Sums the trim start and the play-at delay; a trim of 0.25 s and PlayAt of 1.5 s give a
        // startOffset of 1.75 s.
        newTrack.startOffset = newTrack.beginTrimOffset + newTrack.playAt;

        newSegment.tracks.Add(newTrack);
      }

      // parse cues
      foreach (XmlNode childNode in xmlSegment.ChildNodes)
      {
        // Only a CueList that is a direct child of the segment is read; cues nested deeper are
        // ignored.
        if (childNode.Name == "CueList")
        {
          foreach (XmlNode cueNode in childNode.ChildNodes)
          {
            // Cues are matched by their display names. Each matching cue resets its value to 0
            // first, so a cue with no TimeMs entry yields 0, and when several TimeMs entries are
            // present, the last one sets the value.
            if (cueNode.Attributes.GetNamedItem("Name").InnerText == "Entry Cue")
            {
              newSegment.entryCue = 0.0;
              if (cueNode.FirstChild != null)
              {
                // The cue's time is stored as a property under its first child element, and its
                // value is read in milliseconds and converted to seconds.
                foreach (XmlNode attributeNode in cueNode.FirstChild.ChildNodes)
                {
                  if (attributeNode.Attributes.GetNamedItem("Name").InnerText == "TimeMs")
                  {
                    newSegment.entryCue = double.Parse(attributeNode.Attributes.GetNamedItem("Value").InnerText, CultureInfo.InvariantCulture) / msTos;
                  }
                }
              }
            }
            // Handled the same way as the entry cue. A segment with no CueList at all keeps 0 for
            // both cues.
            if (cueNode.Attributes.GetNamedItem("Name").InnerText == "Exit Cue")
            {
              newSegment.exitCue = 0.0;
              if (cueNode.FirstChild != null)
              {
                foreach (XmlNode attributeNode in cueNode.FirstChild.ChildNodes)
                {
                  if (attributeNode.Attributes.GetNamedItem("Name").InnerText == "TimeMs")
                  {
                    newSegment.exitCue = double.Parse(attributeNode.Attributes.GetNamedItem("Value").InnerText, CultureInfo.InvariantCulture) / msTos;
                  }
                }
              }
            }
          }
        }
      }
      return newSegment;
    }
  }
}
