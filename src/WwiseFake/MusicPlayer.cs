/*
 * Plays music playlists made of segments of tracks, scheduling each AudioSource against the DSP
 * clock so segments join at their entry and exit cues. Initialize must run first, because it sets
 * the beat length and the mixer groups that LoadSegments assigns, and it preloads the single
 * segments used in transitions. Play loads a playlist on demand, picks a start time (now, the next
 * beat or bar after the last entry cue, or the previous exit cue) and starts one SegmentPlayer per
 * segment. Each SegmentPlayer schedules its tracks and reports the exit cue time back through a
 * callback, and TrackEnvelope fades each started source. Transition looks up a named transition
 * and, depending on its exit type, fades out the source playlist and starts the destination. State
 * shared between these coroutines includes currentPlaylist, lastEntryCueTime and nextStartTime,
 * and the isInTransition busy flag.
 */
using KeyboardSports;
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;
using static WwiseFake.Music;
using System;

namespace WwiseFake
{
    public class MusicPlayer : MonoBehaviour
    {
        // Hack, fjern når outputAudioMixerGroup virker på AudioSource.PlayScheduled()
        public static AudioSource lastPlayedSource = null;

        /// <summary>
        /// Lead time in seconds added to the DSP clock so a scheduled start always lies in the
        /// future.
        /// </summary>
        private static double bufferTime = 0.2;
        /// <summary>
        /// How many seconds before a cue time the waiting coroutines wake up to schedule the next
        /// audio.
        /// </summary>
        private static double sleepBuffertime = 0.5;
        /// <summary>
        /// Extra lead in Play's wait, so the next segment is scheduled this many seconds earlier
        /// than its entry cue needs.
        /// </summary>
        private static double maxEntryCueTime = 3;
        /// <summary>
        /// Only used by Initialize: 60 / 120 gives a beatLength of 0.5 seconds.
        /// </summary>
        double bpm = 120;
        private AudioMixerGroup mixerGroup;
        private AudioMixerGroup distortedMixerGroup;
        /// <summary>
        /// DSP time of the most recent entry cue; NextBeat and NextBar starts are aligned on a grid
        /// measured from it.
        /// </summary>
        private double lastEntryCueTime = 0;

        private double beatLength;

        /// <summary>
        /// Last playlist handed to Play; the next Play fades it out when stopCurrent is true.
        /// </summary>
        MusicPlayList currentPlaylist = null;
        /// <summary>
        /// Busy flag that makes Transition coroutines run one at a time.
        /// </summary>
        public bool isInTransition = false;

        /// <summary>
        /// DSP time at which the next segment should start; stays 0 until the first Play, and is
        /// refreshed by every exit cue callback.
        /// </summary>
        private double nextStartTime;

        /*
         * Loads a playlist into memory
         * */
        public void LoadPlaylist(MusicPlayList playlist)
        {
            List<MusicSegment> segments = playlist.Segments;

            // Marking isLoaded afterwards makes Play skip loading this playlist again.
            LoadSegments(playlist, segments);
            playlist.isLoaded = true;
        }


        // Update is called once per frame
        void Update()
        {
            // Phase within the current beat, e.g. lastEntryCueTime 10.0, dspTime 11.3 and
            // beatLength 0.5 give 1.3 % 0.5 = 0.3.
            double time = (AudioSettings.dspTime - lastEntryCueTime) % beatLength;
        }

        // Loads the segments and creates audiosources with the tracks AudioClips
        private void LoadSegments(MusicPlayList playlist, List<MusicSegment> segments)
        {
            // Builds a child object per segment and, below it, one per track, each with two
            // AudioSources holding the track's clip.
            for (int i = 0, count = segments.Count; i < count; i++)
            {
                MusicSegment segment = segments[i];

                GameObject objSegment = new GameObject(segment.name);

                // Didn't get playlists, and plays them scheduled, so using this for now
                objSegment.transform.parent = transform;


                for (int j = 0, trackCount = segment.tracks.Count; j < trackCount; j++)
                {
                    MusicTrack track = segment.tracks[j];

                    GameObject objTrack = new GameObject(track.name);

                    objTrack.transform.parent = objSegment.transform;


                    // Two sources per track let one repetition keep sounding while the next is
                    // scheduled on the other; SegmentPlayer alternates between them through
                    // sourceIndex.
                    track.sources = new AudioSource[2];

                    track.sources[0] = objTrack.AddComponent<AudioSource>();
                    track.sources[1] = objTrack.AddComponent<AudioSource>();

                    for (int k = 0, sourceCount = track.sources.Length; k < sourceCount; k++)
                    {
                        AudioSource source = track.sources[k];

                        // In Unity a lower priority number is more important (0 highest, 256
                        // lowest).
                        source.priority = 50;

                        source.playOnAwake = false;
                        source.volume = track.volume;
                        // mixerGroup comes from Initialize, so sources built before it runs have
                        // no group.
                        source.outputAudioMixerGroup = mixerGroup;

                        // A playlist with both lowpass and highpass above 1 is routed to the
                        // distorted group; single segments pass a null playlist and always use the
                        // normal group.
                        if (playlist != null && playlist.lowpass > 1f && playlist.highpass > 1f)
                        {
                            source.outputAudioMixerGroup = distortedMixerGroup;
                        }

                        source.loop = false;

                        // LoadClip runs once per source, and both sources then get the same clip.
                        track.LoadClip();

                        source.clip = track.clip;
                    }
                }
            }
        }




        internal void Initialize(AudioMixerGroup musicMixer, AudioMixerGroup distortedMusic)
        {
            
            // With bpm 120 this is 0.5 seconds per beat.
            beatLength = 60.0 / bpm;

            distortedMixerGroup = distortedMusic;
            mixerGroup = musicMixer;


            // Single segments have no playlist, so they are loaded here once rather than through
            // Play.
            List<MusicSegment> singleSegments = AudioManager.Instance.music.singleSegments;
            LoadSegments(null, singleSegments);
        }

        /// <summary>
        /// Scans the whole list without stopping, so with duplicate names the last match wins;
        /// returns null when nothing matches.
        /// </summary>
        public MusicTransition transitionFromName(string name)
        {
            List<MusicTransition> transitions = AudioManager.Instance.music.transitions;
            MusicTransition transition = null;
            for (int k = 0, count = transitions.Count; k < count; k++)
            {
                if (transitions[k].name == name)
                    transition = transitions[k];
            }
            return transition;
        }

        public IEnumerator Transition(string name)
        {

            MusicTransition transition = transitionFromName(name);

            
            if(transition == null)
            {
                Debug.Log("Transition not found: " + name);
                yield break;
            }

            // GetPlaylistFromName may return null, and currentPlaylist is null before the first
            // Play; a null currentPlaylist never counts as already playing the destination.
            if (currentPlaylist != null && (currentPlaylist == GetPlaylistFromName(transition.destinationPlaylist)) && currentPlaylist.isPlaying)
            {
                // The destination is already the current playing playlist, so there is nothing to
                // do.
                yield break;
            }

            // Wait for the music player to be un-busy
            while (isInTransition)
            {
                yield return null;
            }
            // Unity runs coroutines on the main thread, so no other Transition can run between the
            // end of the wait and this assignment.
            isInTransition = true;
            

            // The source name must match a playlist, since its isPlaying is read at once.
            MusicPlayList fromPlaylist = GetPlaylistFromName(transition.sourcePlaylist);

            // Check if we're not playing at the moment, if no, start up the right playlist and return out
            if (!fromPlaylist.isPlaying)
            {
                Debug.Log("No transition, source not playing. Starting directly");
                MusicPlayList playlist = GetPlaylistFromName(transition.destinationPlaylist);
                // An empty or unknown destination has nothing to start.
                if (playlist != null)
                    StartCoroutine(Play(playlist, exitType.Immediate,true));
                isInTransition = false;
                yield break;
            }

            Debug.Log("Doing transition: " + name);
            // Immediate exits fade the source over 2 seconds when fadeIn is set, otherwise 0.05,
            // and start the destination without stopping the current playlist again.
            if (transition.exitSourceAt == exitType.Immediate || transition.exitSourceAt == exitType.ImmediateOnEntry)
            {
                StartCoroutine(StopPlayList(GetPlaylistFromName(transition.sourcePlaylist), transition.fadeIn ? 2 : 0.05f));

                if (!transition.destinationPlaylist.Equals(string.Empty))
                {
                    StartCoroutine(Play(GetPlaylistFromName(transition.destinationPlaylist), transition.exitSourceAt, false));

                }
            }
            // Timed exits start the destination first, optionally through a named single segment,
            // and fade the source only once the destination's entry cue has been reached.
            if (transition.exitSourceAt == exitType.NextBeat || transition.exitSourceAt == exitType.NextBar || transition.exitSourceAt == exitType.ExitCue)
            {
                // First start the new playlist (preps the next time for the fade out)
                if (!transition.destinationPlaylist.Equals(string.Empty))
                {
                    MusicPlayList newPlaylist = GetPlaylistFromName(transition.destinationPlaylist);

                    MusicSegment transitionSegment = null;

                    List<MusicSegment> singleSegments = AudioManager.Instance.music.singleSegments; 
                    if (transition.transitionSegment!= string.Empty){

                        for (int k = 0, count = singleSegments.Count; k < count; k++)
                        {
                            if (singleSegments[k].name.Equals(transition.transitionSegment))
                            {
                                transitionSegment = singleSegments[k];
                                break;
                            }
                        }
                    }
                    
                   
                    

                    // Wait for the new playlist to start
                    StartCoroutine(Play(newPlaylist, transition.exitSourceAt,false,transitionSegment));
                    float maxWait = Time.time + 10;
                    // StartCoroutine runs Play up to its first yield, so startEntryCueTime is
                    // already set when the loop below reads it.
                    yield return null;
                    // Waits until the DSP clock passes the destination's entry cue, giving up
                    // after 10 seconds of game time.
                    while (newPlaylist.startEntryCueTime > AudioSettings.dspTime && Time.time < maxWait)
                    {
                        yield return null;
                    }
                    if (Time.time >= maxWait)
                    {
                        Debug.Log("Waiting forever for starting new playlist: " + newPlaylist.name);
                        // Pauses the editor so the stuck start can be inspected.
                        Debug.Break();
                    }
                    // maxWait - 10 is the game time at which the wait began.
                    Debug.Log("waited:" + (Time.time-(maxWait-10)));
                    // ... Then start the fade
                    StartCoroutine(StopPlayList(GetPlaylistFromName(transition.sourcePlaylist), transition.fadeIn ? 3 : 0.05f));
                }
                // Cleared here because this branch does not reach the shared clear below by
                // another path.
                isInTransition = false;
                
            }
            else
            {
               

                // First start the new playlist (preps the next time for the fade out)

                List<MusicSegment> singleSegments = AudioManager.Instance.music.singleSegments; 
                
                // This branch also runs for Immediate and ImmediateOnEntry, since the timed-exit
                // check above is a separate if; a named transition segment then plays its first
                // track's first source at once.
                if (transition.transitionSegment != string.Empty)
                {

                    for (int k = 0, count = singleSegments.Count; k < count; k++)
                    {
                        if (singleSegments[k].name.Equals(transition.transitionSegment))
                        {

                            lastPlayedSource = singleSegments[k].tracks[0].sources[0];
                            singleSegments[k].tracks[0].sources[0].Play();
                            break;
                        }
                    }
                }
                
            }
            isInTransition = false;
            yield return null;
        }

       
        /// <summary>
        /// Fades a playlist out; a time of zero or less silences it at once, otherwise playlist and
        /// source volumes move toward 0 at 1/time per second. For time 2, volume 1 drops 0.5 per
        /// second, is silent after 2 seconds, and the loop gives up after 6.
        /// </summary>
        public IEnumerator StopPlayList(MusicPlayList playlist, float time)
        {

            Debug.Log("Stopping playlist:" + playlist.name);
            playlist.isStopping = true;

            if (time <= 0)
            {
                playlist.volume = 0;

                for (int j = 0, count = playlist.Segments.Count; j < count; j++)
                {

                    for (int k = 0, count2 = playlist.Segments[j].tracks.Count; k < count2; k++)
                    {
                        MusicTrack track = playlist.Segments[j].tracks[k];

                        for (int l = 0, count3 = track.sources.Length; l < count3; l++)
                        {
                            track.sources[l].volume = 0;
                        }
                    }

                }
            }
            else
            {

                float endTime = Time.time + time * 3;
                // A Play on this playlist clears isStopping, which ends the fade early.
                while (Time.time < endTime && playlist.isStopping)
                {
                    playlist.volume = Mathf.MoveTowards(playlist.volume, 0, Time.deltaTime / time);


                    bool allSilent = true;
                    for (int j = 0, count = playlist.Segments.Count; j < count; j++)
                    {

                        for (int k = 0, count2 = playlist.Segments[j].tracks.Count; k < count2; k++)
                        {
                            MusicTrack track = playlist.Segments[j].tracks[k];

                            for (int l = 0, count3 = track.sources.Length; l < count3; l++)
                            {
                                track.sources[l].volume = Mathf.MoveTowards(track.sources[l].volume, 0, Time.deltaTime / time);

                                if (!Mathf.Approximately(track.sources[l].volume, 0))
                                {
                                    allSilent = false;
                                }
                            }
                        }

                    }
                    // Stops as soon as every source is at zero rather than waiting for the time
                    // limit.
                    if (allSilent)
                    {
                        break;
                    }

                    yield return null;
                }

            }
            // Only marks the playlist stopped if no Play restarted it meanwhile; a false isPlaying
            // then ends the Play and SegmentPlayer loops for it.
            if (playlist.isStopping)
            {
                playlist.isPlaying = false;
                playlist.isStopping = false;
            }
            Debug.Log(name + ".StopPlayList(" + playlist.name + "," + time + ") => DONE!");
        }

        /// <summary>
        /// Sets every source of each track with the given name, in every segment, to
        /// playlist.volume * value, e.g. 0.5 * 0.8 = 0.4; the track's own volume is not included.
        /// </summary>
        public void SetTrackRTPC(MusicPlayList playlist, string trackname, float value)
        {

            bool foundTrack = false;

            for (int j = 0, count = playlist.Segments.Count; j < count; j++)
            {

                for (int k = 0, count2 = playlist.Segments[j].tracks.Count; k < count2; k++)
                {
                    MusicTrack track = playlist.Segments[j].tracks[k];
                    if (track.name.Equals(trackname))
                    {
                        foundTrack = true;
                        for (int l = 0, count3 = track.sources.Length; l < count3; l++)
                        {
                            track.sources[l].volume = playlist.volume * value;
                        }
                    }
                    
                }
            }

            if (!foundTrack)
            {
                Debug.Log("Track not found, not setting RTPC");
            }


        }

        /// <summary>
        /// Keeps pulling volumes toward 0 every frame for as long as isMute stays true, so sources
        /// started while muted are also held silent; UnMutePlayList ends the loop.
        /// </summary>
        public IEnumerator MutePlayList(MusicPlayList playlist, float time)
        {

            playlist.isMute = true;

            while (playlist.isMute)
            {
                playlist.volume = Mathf.MoveTowards(playlist.volume, 0, Time.deltaTime / time);

                for (int j = 0, count = playlist.Segments.Count; j < count; j++)
                {

                    for (int k = 0, count2 = playlist.Segments[j].tracks.Count; k < count2; k++)
                    {
                        MusicTrack track = playlist.Segments[j].tracks[k];

                        for (int l = 0, count3 = track.sources.Length; l < count3; l++)
                        {
                            track.sources[l].volume = Mathf.MoveTowards(track.sources[l].volume, 0, Time.deltaTime / time);

                        }

                    }
                }
                yield return null;
            }



        }
        /// <summary>
        /// Returns the first playlist whose name matches, or null.
        /// </summary>
        public MusicPlayList GetPlaylistFromName(string name)
        {
            for (int i = 0, count = AudioManager.Instance.music.music.Count; i < count; i++)
            {
                if (AudioManager.Instance.music.music[i].name.Equals(name))
                {
                    return AudioManager.Instance.music.music[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Clearing isMute ends any MutePlayList loop. The playlist volume then ramps toward 1 and
        /// each source toward its track volume at 1/time per second, for 5 * time seconds.
        /// </summary>
        public IEnumerator UnMutePlayList(MusicPlayList playlist, float time)
        {
            playlist.isMute = false;

            float endTime = Time.time + time * 5;

            while (Time.time < endTime)
            {
                playlist.volume = Mathf.MoveTowards(playlist.volume, 1, Time.deltaTime / time);

                for (int j = 0, count = playlist.Segments.Count; j < count; j++)
                {

                    for (int k = 0, count2 = playlist.Segments[j].tracks.Count; k < count2; k++)
                    {
                        MusicTrack track = playlist.Segments[j].tracks[k];

                        for (int l = 0, count3 = track.sources.Length; l < count3; l++)
                        {
                            track.sources[l].volume = Mathf.MoveTowards(track.sources[l].volume, track.volume, Time.deltaTime / time);
                        }

                    }
                }
                yield return null;
            }

        }

        /// <summary>
        /// onBeat chooses how the start is aligned, stopCurrent fades out the current playlist over
        /// 3 seconds, transitionSegment plays before the first segment and startMute starts at zero
        /// volume.
        /// </summary>
        public IEnumerator Play(MusicPlayList playlist, exitType onBeat = exitType.Immediate, bool stopCurrent = true,MusicSegment transitionSegment = null,bool startMute = false)
        {
            Debug.Log("Starting playlist:" + playlist.name);
            if (onBeat == exitType.ImmediateOnEntry)
            {
                Debug.Log("Starting playlist on entrycue");
            }

            if (!playlist.isLoaded)
            {
                LoadPlaylist(playlist);
            }


            if (currentPlaylist != null)
            {
                if (stopCurrent)
                {
                    StartCoroutine(StopPlayList(currentPlaylist, 3));
                }
            }

            if (playlist.isStopping)
            {
                Debug.Log("Playlist is stopping");
            }

            // Clearing isStopping also cancels any StopPlayList fade still running on this
            // playlist, which then leaves isPlaying set.
            playlist.isStopping = false;
            playlist.volume = 1f;
            if (startMute)
            {
                playlist.volume = 0f;
                playlist.isMute = true;
            }

            currentPlaylist = playlist;
            playlist.isPlaying = true;

            // Looping state
            bool isLooping = true;

            // Playlist segment list
            List<MusicSegment> segments = new List<MusicSegment>();
            for (int i = 0, count = playlist.Segments.Count; i < count; i++)
            {
                segments.Add(playlist.Segments[i]);
            }

            // The playlist needs at least one segment.
            MusicSegment startSegment = segments[0];
            if (transitionSegment != null)
            {
                startSegment = transitionSegment;
            }


            // Calculate entry cue time of next playlist


            double startTime = AudioSettings.dspTime + bufferTime + startSegment.entryCue;

            // Find all the possible entry points based the the last entry cue time and entry cue of the new playlist
            // Save the first one in the future
            if (onBeat == exitType.NextBar || onBeat == exitType.NextBeat)
            {

                // Uses the playlist's own beat length, not the field set in Initialize; NextBar
                // multiplies it by beatsPerBar.
                double beatLength = playlist.GetBeatLength();
                if (onBeat == exitType.NextBar)
                {
                    beatLength = beatLength * playlist.beatsPerBar;
                }
                Debug.Log("last entry cue: " + lastEntryCueTime);
                Debug.Log("start time: " + startTime);

                // Example: beat 0.5, 4 beats per bar, lastEntryCueTime 10, entryCue 0.25, dspTime
                // 13.0. startTime is 13.45, timeStamp steps from 10.25 by 2 to 14.25, and
                // startTime becomes 14.0.
                var timeStamp = lastEntryCueTime + startSegment.entryCue;
                // Ensure that the timestamps works
                while (timeStamp > startTime)
                {
                    timeStamp -= beatLength;
                }
                while (timeStamp < startTime)
                {
                    timeStamp += beatLength;
                }
                playlist.startEntryCueTime = timeStamp;
                Debug.Log("extra starttime delay: " + (timeStamp - startTime));


                startTime = (timeStamp - startSegment.entryCue);

            }

            if (onBeat == exitType.ExitCue)
            {
                // nextStartTime below 0.1 means no segment has reported an exit cue yet, so the
                // start falls back to bufferTime from now.
                if (nextStartTime < 0.1f)// Just started
                {
                    nextStartTime = AudioSettings.dspTime + bufferTime;
                }
                startTime = nextStartTime;
                playlist.startEntryCueTime = startTime;
            }
            else
            {
                // Other exit types record their start so a later ExitCue start has a time to use.
                nextStartTime = startTime;
            }

            lastEntryCueTime = (startTime + startSegment.entryCue);


            // The transition's first track is scheduled on its current source, without looping,
            // and the playlist's first segment is pushed back by lengthOfTransition. With
            // transition exitCue 4 and first segment entryCue 0.5, that is 4 - 0.5 = 3.5 seconds.
            if (transitionSegment != null)
            {
                playlist.startEntryCueTime = startTime;
                Debug.Log("Starting new on dsp: " + startTime);
                Debug.Log("Stopping on dsp: " + playlist.startEntryCueTime);

                // Play the transition    
                MusicTrack tT = transitionSegment.tracks[0];

                tT.sources[tT.sourceIndex].loop = false;

                // Hack for at få audioSource.outputMixerGroup til at fungere med playscheduled()
                lastPlayedSource = tT.sources[tT.sourceIndex];
               
                // HAck end
                tT.sources[tT.sourceIndex].PlayScheduled(startTime);

                // Adjust the next starttime
                double lengthOfTransition = startSegment.entryCue + (transitionSegment.exitCue - transitionSegment.entryCue) - segments[0].entryCue;
                startTime += lengthOfTransition;


                Debug.Log("length of transition is: " + lengthOfTransition);

                lastEntryCueTime = (startTime + segments[0].entryCue);

            }


            // Only the first segment started after this may seek to its entry cue; the flag is
            // cleared after that segment is launched.
            bool shouldStartOnEntryCue = onBeat == exitType.ImmediateOnEntry;
            Debug.Log("starting playlist: "+playlist.name+" in "+((startTime)-AudioSettings.dspTime));
            while (isLooping && playlist.isPlaying)
            {
                // A loopCount of 0 repeats the whole segment list; any other value plays it once,
                // since the first pass always runs.
                isLooping = (playlist.loopCount == 0);

                // Rewrote it from the For ( | MoveNext) syntax, because it was confusing
                int segmentIndex = 0;
                int segmentCount = segments.Count;
                while (segmentIndex < segmentCount)
                {
                    MusicSegment segment = segments[segmentIndex];


                    // Moves the start back by the entry cue, so the clip begins early enough for
                    // its entry cue to land on the old startTime.
                    startTime -= segment.entryCue;

                    bool gotExitCue = false;
                    double exitCueTime = 0;

                    if (shouldStartOnEntryCue)
                    {
                        Debug.Log("Starting segment on entrycue");
                    }
                    // The callback stores the exit cue time for this loop and for a later ExitCue
                    // start; for loopCount 1 it fires before StartCoroutine returns.
                    StartCoroutine(SegmentPlayer(playlist, segment, startTime, shouldStartOnEntryCue,
                                                    delegate (double e)
                                                    {

                                                        gotExitCue = true;
                                                        exitCueTime = e;
                                                        nextStartTime = exitCueTime;

                                                    }));

                    shouldStartOnEntryCue = false;
                    playlist.lastPlayedSegment = segment;

                    // Wait for SegmentPlayer to give the exit cue time
                    while (!gotExitCue && playlist.isPlaying)
                    {
                        yield return null;
                    }

                    if (!playlist.isMute)
                    {
                        playlist.volume = 1f;
                    }

                    // The next segment's entry cue is placed on this segment's exit cue.
                    startTime = exitCueTime;
                    lastEntryCueTime = startTime;

                    // Wait until we can play
                    while (AudioSettings.dspTime < startTime - segment.entryCue - sleepBuffertime - maxEntryCueTime && playlist.isPlaying)
                    {
                        yield return null;
                    }

                    if (!playlist.isPlaying)
                    {
                        yield break;
                    }

                    segmentIndex++;
                }

            }

        }

        /// <summary>
        /// With loopCount 0, it schedules all tracks, waits until sleepBuffertime before the exit
        /// cue, then starts the next repetition there until the playlist stops. With loopCount 1,
        /// it schedules once and reports startTime + exitCue.
        /// </summary>
        private IEnumerator SegmentPlayer(MusicPlayList playlist, MusicSegment segment, double startTime, bool shouldStartOnEntryCue, Action<double> onExitCue)
        {
            if (segment.loopCount == 0)
            {
                while (playlist.isPlaying)
                {
                    // Example: startTime 10, entryCue 1, exitCue 9 give 18, so the coroutine wakes
                    // at 17.5 and schedules the next repetition for 18.
                    double exitCueTime = startTime + segment.exitCue - segment.entryCue;

                    for (int j = 0, count = segment.tracks.Count; j < count; j++)
                    {
                        MusicTrack track = segment.tracks[j];

                        double trackStart = startTime + track.startOffset;


                        if (AudioSettings.dspTime > trackStart)
                        {
                            // This only logs; the source is still scheduled below.
                            Debug.LogWarning("Trying to start clip in audio past time. This is not a time machine! So starting now instead");
                        }

                        // The music's Entry cue time isn't added to the clips normal clip audiotime, 
                        // so the first clip of the playlist is set to the entry cue time of the playlist.
                        // Might make problems when a playlist is played/transitions to close to it's start.
                        if (shouldStartOnEntryCue)
                        {
                            Debug.Log("Starting track on entrycue");
                            track.sources[track.sourceIndex].time = (float)segment.entryCue;
                        }


                        // Hack for at få audioSource.outputMixerGroup til at fungere med playscheduled() begin
                        lastPlayedSource = track.sources[track.sourceIndex];
                        //  Hack ende
                        track.sources[track.sourceIndex].PlayScheduled(trackStart);                                            // Start playing it scheduled at start time
                        // Each started source gets its own envelope coroutine.
                        StartCoroutine(TrackEnvelope(playlist, track.sources[track.sourceIndex], track));

                        // With two sources the index alternates 0, 1, 0.
                        track.sourceIndex = (track.sourceIndex + 1) % track.sources.Length;

                    }

                    while (AudioSettings.dspTime < exitCueTime - sleepBuffertime && playlist.isPlaying)
                    {
                        yield return null;
                    }


                    startTime = exitCueTime;

                }
            }
            else if (segment.loopCount == 1)
            {
                // Play has already moved startTime back by the entry cue, so adding exitCue gives
                // the DSP time of the exit cue; e.g. 13.75 + 8.25 = 22.0.
                double returnExitCueTime = startTime + segment.exitCue;

                for (int j = 0, count = segment.tracks.Count; j < count; j++)
                {
                    MusicTrack track = segment.tracks[j];

                    // The music's Entry cue time isn't added to the clips normal clip audiotime, 
                    // so the first clip of the playlist is set to the entry cue time of the playlist.
                    // Might make problems when a playlist is played/transitions to close to it's start.
                    if (shouldStartOnEntryCue)
                    {
                        Debug.Log("Starting track on entrycue");
                        track.sources[track.sourceIndex].time = (float)segment.entryCue;
                    }

                    // Hack for å få audioSource.outputMixerGroup til å fungere med playscheduled() begin
                    lastPlayedSource = track.sources[track.sourceIndex];
                  
                    // HAck end

                    track.sources[track.sourceIndex].PlayScheduled(startTime + track.startOffset);

                    StartCoroutine(TrackEnvelope(playlist, track.sources[track.sourceIndex], track));

                    track.sourceIndex = (track.sourceIndex + 1) % track.sources.Length;
                }

                // Done - Return the exit cue time 
                onExitCue(returnExitCueTime);
            }
            else
            {
                // For any other loop count the callback never fires, so Play waits until the
                // playlist stops.
                Debug.LogError("Wwise fake system can only handle loopcount 0 and 1 for now. :(");
            }
            
        }

        /// <summary>
        /// Shapes one source's volume: a linear fade-in over the first fadeIn seconds and a
        /// fade-out over the last fadeOut seconds of the clip. Fade lengths of 0.01 or less mean no
        /// fade. playlist.volume is read each frame, so playlist fades also scale the envelope.
        /// </summary>
        private IEnumerator TrackEnvelope(MusicPlayList playlist, AudioSource source, MusicTrack track)
        {
            // Set initial volume    
            source.volume = track.volume * playlist.volume;

            // Thresholds
            double lengthThreshold = 0.01;

            // Wait until it's playing
            while (!source.isPlaying)
            {
                yield return null;
            }

            // Fade in

            if (track.fadeIn > lengthThreshold)
            {
                while (source.time <= track.fadeIn)
                {
                    // Example: fadeIn 2, track volume 1, playlist volume 1 and source time 0.5
                    // give volume 0.25.
                    source.volume = Mathf.Lerp(0, track.volume * playlist.volume, (float)source.time / (float)track.fadeIn);

                    yield return null;
                }
            }

            // Fade out

            if (track.fadeOut > lengthThreshold)
            {

                while ((source.time) < track.clip.length - track.fadeOut)
                {
                    yield return null;
                }

                while (source.isPlaying)
                {
                    // Example: clip length 10, fadeOut 2, source time 9 give (10 - 9) / 2 = 0.5 of
                    // the full volume.
                    source.volume = Mathf.Lerp(0, track.volume * playlist.volume, (float)(track.clip.length - source.time) / (float)track.fadeOut);
                    yield return null;
                }
            }


        }

        

    }
}
