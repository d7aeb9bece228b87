/*
 * Runs one stage of a multi-stage keyboard level. It sets up its keyboard and navigation graph,
 * brings the camera and player in, and hands control to the player. When the player stands on an
 * exit key it passes them to the connected stage, and it restarts the stage when the player is
 * killed. Control runs through coroutines: TransitionIn starts GameSequence, GameSequence starts
 * AutomaticTransitions, that starts TransitionOut, and TransitionOut starts the next stage's
 * TransitionIn on that stage. Only the stage marked first starts by itself; the others wait, faded
 * out, until a previous stage hands over to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class StagesLevel : Level
    {
        // References
        [SerializeField] protected KeyboardVisualizer _keyboardVisualizer;
        [SerializeField] protected Transform _camPos;
        /// <summary>
        /// When set, the keyboard builds a navigation graph and _blockedKeys are marked
        /// untraversable in it; otherwise _blockedKeys are ignored.
        /// </summary>
        [SerializeField] protected bool _createGraph;
        [SerializeField] protected NonTraversableKey[] _blockedKeys;
        [SerializeField] protected WalkPlayer _player;
        public KeyboardVisualizer KeyboardVisualizer { get { return _keyboardVisualizer; } }
        public Camera Camera { get { if (_camera == null) { _camera = Camera.main; } return _camera; } }


        // Connections
        [SerializeField] protected bool _automaticTransitions = true;
        [SerializeField] protected bool _isFirst;
        [Tooltip("Used for first level and when restarting level")]
        [SerializeField] protected KeyCode _startKey = KeyCode.Space;
        /// <summary>
        /// Passed as the instant flag to the first stage's TransitionIn, so camera move, key fade
        /// and player placement all happen at once.
        /// </summary>
        [SerializeField] protected bool _initializePlayerPosition;
        [SerializeField] protected Transform startPosition;
        [Tooltip("Don't run TransitionIn after initialization, instead run GameSequence if first level")]
        [SerializeField] protected bool _ManualTransitionIn;
        [SerializeField] protected Transform _startLookDir;
        [SerializeField] protected Connection[] _connections;

        /// <summary>
        /// Key opacity while this stage is active; inactive stages fade their keys to 0.
        /// </summary>
        [SerializeField] protected float _keyAlpha = .07f;
        [SerializeField] protected float _keyFadeDuration = 1f;
        [SerializeField] protected float _camMoveDuration = 2f;
        [SerializeField] protected AnimationCurve _camTransitionCurve;

        [SerializeField] protected Transform _endSceneTarget;
        [SerializeField] protected float _endSceneTransitionDuration = 2f;

        // audio
        [Header("Audio")]        
        [SerializeField] private AudioClip deathSfx;
        [SerializeField] private List<AudioClip> sfxOnHit;
        [SerializeField] private List<AudioClip> sfxOnHitVoice;
        [SerializeField] private bool stopMusicAtEnd;
        [SerializeField] private string musicToStop;

        [SerializeField] protected float _deathFadeOutDelay = 2f;

        protected Camera _camera;
        protected Coroutine _gameSequenceCo;
        protected Coroutine _automaticTransitionsCo;
        protected bool _isDead;
        /// <summary>
        /// Stage this one is handing the player to; RestartCo clears it.
        /// </summary>
        protected StagesLevel _ongoingTransitionLevel;
        protected Killable _playerKillable;

        //events
        public delegate void ZeroAryCallback();
        public event ZeroAryCallback OnPreRestart;
        public event ZeroAryCallback OnPostRestart;

        /// <summary>
        /// Each blocked key is given either by KeyCode or, when the code is KeyCode.None, as the
        /// key closest to KeyCenter; an unknown KeyCode only logs a warning. Connections are
        /// resolved here, before any AutomaticTransitions pass reads their ExitVisualKey.
        /// </summary>
        public override void Initialize(Keyboard keyboard)
        {
            _keyboardVisualizer.Initialize(keyboard, _createGraph);

            // mark blocked keys so graph doesn't include it in navigation
            if(_createGraph)
            {
                foreach(NonTraversableKey key in _blockedKeys)
                {
                    if(key.Code == KeyCode.None)
                    {                         
                        _keyboardVisualizer.Graph.SetKeyTraversability(_keyboardVisualizer.GetClosestKey(key.KeyCenter), false);
                    }
                    else
                    {
                        var visualKey = _keyboardVisualizer.GetVisualKey(key.Code);

                        if(visualKey != null)
                        {
                            _keyboardVisualizer.Graph.SetKeyTraversability(visualKey, false);
                        }
                        else
                        {
                            Debug.LogWarning($"Couldn't find a VisualKey for KeyCode {key.Code}");
                        }
                    }
                }
            }

            for(int i = 0; i < _connections.Length; i++)
            {
                _connections[i].Initialize(_keyboardVisualizer);
            }            
    
            if(_isFirst)
            {                
                if(_ManualTransitionIn)
                {                
                    _gameSequenceCo = StartCoroutine(GameSequence());
                }
                else
                {
                    StartCoroutine(TransitionIn(_startKey, _initializePlayerPosition));
                }
            }
            else
            {
                // Stages other than the first start fully faded and without highlight until their
                // TransitionIn runs.
                StartCoroutine(_keyboardVisualizer.FadeKeys(_keyAlpha, 0f, _keyFadeDuration));
                _keyboardVisualizer.shouldShowHighlight = false;
            }
        }

        /// <summary>
        /// Runs as long as the stage is in play, logging every frame; TransitionOut and Restart end
        /// play by stopping _gameSequenceCo. AutomaticTransitions runs as its own coroutine, so
        /// stopping this one does not stop it.
        /// </summary>
        protected virtual IEnumerator GameSequence()
        {
            _automaticTransitionsCo = StartCoroutine(AutomaticTransitions());
            
            _playerKillable = _player.GetComponent<Killable>();

            if(_playerKillable != null)
            {
                // Removed before adding, since RestartCo starts this again after each death, so
                // the level holds at most one handler.
                _playerKillable.OnKill -= Restart;
                _playerKillable.OnKill += Restart;
            }

            CameraFader.Instance.SetBlack(instant:false);

            _player.IgnoreInput = false;

            while(true)
            {
                Debug.Log($"{GetType().Name} {gameObject.name} is running.");
                yield return null;
            }
        }

        /// <summary>
        /// Checks every frame while _automaticTransitions is set. A connection fires when its exit
        /// key is the player's LastKey and the player is within 0.01 of that key. Clearing LastKey
        /// keeps the key from firing again, and the loop ends after the first transition.
        /// </summary>
        public virtual IEnumerator AutomaticTransitions()
        {
            while(true)
            {
                if(_automaticTransitions)
                {        
                    for(int i = 0; i < _connections.Length; i++)
                    {
                        if(_player.LastKey == _connections[i].ExitVisualKey.key)
                        {
                            if(Vector3.Distance(_player.transform.position, _connections[i].ExitVisualKey.transform.position) < .01f)
                            {
                                _player.LastKey = null;
                                StartCoroutine(TransitionOut(_connections[i]));
                                yield break;                              
                            }
                        }
                    }
                }
                yield return null;
            }            
        }

        /// <summary>
        /// Blocks input, moves the camera from where it is to _camPos, and fades the keys in, each
        /// as a separate coroutine that the player wait does not wait for. The player goes to
        /// startPosition if one is set, otherwise to entryKey. Instant placement initializes the
        /// player at the destination. The animated path initializes at the current position, calls
        /// MoveTo and waits until the player is within 0.1. Input is handed back before
        /// GameSequence starts, and the previous stage's TransitionOut watches IgnoreInput to learn
        /// that the handover is done.
        /// </summary>
        public virtual IEnumerator TransitionIn(KeyCode entryKey, bool instant = false)
        {
            _player.IgnoreInput = true;

            Vector3 origin = Camera.transform.position;
            Vector3 dest = _camPos.position;

            StartCoroutine(pTween.To(!instant ? _camMoveDuration : 0f, (t) =>
            {
                // Vector3.Slerp treats both positions as vectors from the world origin and blends
                // their direction and length, so the camera moves along an arc rather than a
                // straight line.
                Camera.main.transform.position = Vector3.Slerp(origin, dest, _camTransitionCurve.Evaluate(t));
                
            }));

            _keyboardVisualizer.shouldShowHighlight = true;
            StartCoroutine(_keyboardVisualizer.FadeKeys(0f, _keyAlpha, !instant ? _keyFadeDuration : 0f));
            
            if(startPosition != null)
            {
                if(instant)
                {
                    _player.Initialize(_keyboardVisualizer, startPosition.position);
                }
                else
                {
                    _player.Initialize(_keyboardVisualizer, _player.transform.position);
                    _player.Movement.MoveTo(startPosition.position, Time.deltaTime);
                    
                    float closeDist = .1f;

                    yield return new WaitUntil(() => Vector3.Distance(_player.transform.position, startPosition.position) < closeDist);
                }
            }
            else if(instant)
            {
               _player.Initialize(_keyboardVisualizer, entryKey);
            }
            else
            {
                _player.Initialize(_keyboardVisualizer, _player.transform.position);
                KeyboardVisualizer.VisualKey entryVk = _keyboardVisualizer.GetVisualKey(entryKey);
                _player.Movement.MoveTo(entryVk.transform.position, Time.deltaTime);
                float closeDist = .1f;
                yield return new WaitUntil(() => Vector3.Distance(_player.transform.position, entryVk.transform.position) < closeDist);
            }

            _player.IgnoreInput = false;  

            _gameSequenceCo = StartCoroutine(GameSequence());
        }

        /// <summary>
        /// A connection with no Level ends the whole sequence. The player may walk to
        /// _endSceneTarget, and after _endSceneTransitionDuration the screen goes black and
        /// NextLevel runs. Otherwise this stage's keys fade out, and the connected stage's
        /// TransitionIn runs on that stage's own MonoBehaviour.
        /// </summary>
        public virtual IEnumerator TransitionOut(Connection connection, bool instant = false)
        {
            _player.IgnoreInput = true;
            StopCoroutine(_gameSequenceCo);

            if(connection == null || connection.Level == null)
            {   
                if(_endSceneTarget != null)
                {
                    _player.Movement.MoveTo(_endSceneTarget.position, Time.deltaTime);
                }

                yield return new WaitForSeconds(!instant ? _endSceneTransitionDuration : 0f);

                // fade / restart
                CameraFader.Instance.SetBlack();
                

                if(stopMusicAtEnd)
                    AudioManager.Instance.StopPlaylistFromName(musicToStop);

                NextLevel();
            }
            else
            {
                _keyboardVisualizer.shouldShowHighlight = false;
                StartCoroutine(_keyboardVisualizer.FadeKeys(_keyAlpha, 0f, !instant ? _keyFadeDuration : 0f));
                _ongoingTransitionLevel = connection.Level;
                connection.Level.StartCoroutine(connection.Level.TransitionIn(connection.EntryKey));

                // Once the next level hands input back, this level no longer handles the player's death.
                yield return new WaitUntil(() => _ongoingTransitionLevel == null || !_player.IgnoreInput);

                // If a restart cleared _ongoingTransitionLevel during the wait, the player is back
                // in this stage, so this stage keeps its Restart handler.
                if(_ongoingTransitionLevel != null && _playerKillable != null)
                {
                    _playerKillable.OnKill -= Restart;
                }
            }
        }

        public virtual void RestartCleanup() {}

        /// <summary>
        /// _isDead makes further kill events do nothing until RestartCo finishes. Stopping the
        /// incoming stage's coroutines cancels a handover that was under way.
        /// </summary>
        public virtual void Restart()
        {
            if(!_isDead)
            {
                if(OnPreRestart != null)
                    OnPreRestart();


                AudioManager.Instance.shortEffects.Play(deathSfx, s =>
                {
                    s.spatialBlend = 0f;
                    s.volume = 1f;
                });

                AudioManager.Instance.shortEffects.Play(sfxOnHit, s =>
                {
                    s.volume = 1f;
                });

                AudioManager.Instance.voices.Play(sfxOnHitVoice, s =>
                {
                    s.spatialBlend = 0f;
                    s.volume = 1f;
                });


                

                _isDead = true;
                StopCoroutine(_gameSequenceCo);

                if(_ongoingTransitionLevel != null)
                {
                    _ongoingTransitionLevel.StopAllCoroutines();
                }

                StartCoroutine(RestartCo());
            }
        }

        /// <summary>
        /// Order matters here. First the player is stopped and its Killable disabled, then the
        /// screen closes in a circle on the player's face. Only after that is the camera snapped
        /// back, RestartCleanup run, the incoming stage faded out and this stage's keys faded in.
        /// ResetPlayer runs one frame after the fades start, and _isDead is cleared 0.4 s later,
        /// just before OnPostRestart and a new GameSequence.
        /// </summary>
        protected virtual IEnumerator RestartCo()
        {
            _player.Movement.Stop();
            _player.IgnoreInput = true;
            
            if(_playerKillable != null)
            {
                _playerKillable.enabled = false;
            }

            yield return new WaitForSeconds(_deathFadeOutDelay);

            float circleFadeOurDuration = .2f;
            Vector3 deathPos = _player.transform.position;

            CameraFader.Instance.CloseCircle(_player.faceTransform, duration:circleFadeOurDuration);
            yield return new WaitForSeconds(circleFadeOurDuration);

            Camera.main.transform.position = _camPos.position;
            RestartCleanup();

            if(_ongoingTransitionLevel != null)
            {
                // Stopping the visualizer's coroutines cancels any fade still running there, so it
                // cannot fight the fade started next.
                _ongoingTransitionLevel._keyboardVisualizer.StopAllCoroutines();
                _ongoingTransitionLevel._keyboardVisualizer.shouldShowHighlight = false;
                StartCoroutine(_ongoingTransitionLevel._keyboardVisualizer.FadeKeys(_keyAlpha, 0f, _keyFadeDuration));
                _ongoingTransitionLevel = null;
            }
            
            _keyboardVisualizer.StopAllCoroutines();
            _keyboardVisualizer.shouldShowHighlight = true;
            StartCoroutine(_keyboardVisualizer.FadeKeys(0f, _keyAlpha, _keyFadeDuration));

            yield return null;

            ResetPlayer();

            yield return new WaitForSeconds(.4f);

            _isDead = false;
            
            if(OnPostRestart != null)
                OnPostRestart();

            // start again
            _gameSequenceCo = StartCoroutine(GameSequence());
        }

        /// <summary>
        /// Initializes the player on _startKey and then teleports it: to startPosition if set, else
        /// to the start key. It faces _startLookDir's forward, or +X when none is set. Killable is
        /// reset first and enabled again only after the player has been moved.
        /// </summary>
        protected virtual void ResetPlayer()
        {
            _player.Movement.Stop();
            
            if(_playerKillable != null)
            {
                _playerKillable.Reset();
            }
                
            _player.Animator.SetIdleState(true);
            _player.Initialize(_keyboardVisualizer, _startKey);
            
            if(startPosition != null)
            {
                _player.Movement.Teleport(startPosition.position, _startLookDir == null ? Vector3.right : _startLookDir.forward);
            }
            else
            {
                _player.Movement.Teleport(_keyboardVisualizer.GetVisualKey(_startKey), _startLookDir == null ? Vector3.right : _startLookDir.forward);
            }
            
            _player.LastKey = null;

            if(_playerKillable != null)
            {
                _playerKillable.enabled = true;
            }
        }

        /// <summary>
        /// Draws red squares on blocked keys, and yellow arrows from each connection's exit key to
        /// its entry key. When a keyboard is not loaded, findClosest connections are drawn from
        /// their stored centres in each keyboard's space instead.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;

            if(_createGraph)
            {
                foreach(NonTraversableKey key in _blockedKeys)
                {
                    if(key.Code == KeyCode.None)
                    {
                        DrawXZRectangle(key.KeyCenter, 1f, 1f);
                    }
                    else
                    {
                        var visualKey = _keyboardVisualizer.GetVisualKey(key.Code);
                        
                        if(visualKey != null)
                        {
                            DrawXZRectangle(visualKey.transform.position, 1f, 1f);
                        }
                    }
                }
            }


            Gizmos.color = Color.yellow;

            foreach(var connection in _connections)
            {
                if(_keyboardVisualizer.isLoaded && connection.Level != null && connection.Level.KeyboardVisualizer.isLoaded)
                {
                    if(connection.ExitKey != KeyCode.None && connection.EntryKey != KeyCode.None)
                    {
                    
                        Vector3 exit = _keyboardVisualizer.GetVisualKey(connection.ExitKey).transform.position;
                        Vector3 entry = connection.Level.KeyboardVisualizer.GetVisualKey(connection.EntryKey).transform.position;

                        Gizmos.DrawLine(exit, entry);

                        // v points from the entry back toward the exit; rotating it 45 degrees
                        // each way about Y gives the two 0.3-long barbs of an arrowhead at the
                        // entry.
                        var v = exit - entry;
                        v.Normalize();
                        Gizmos.DrawLine(entry, entry + Quaternion.Euler(0, 45, 0) * v * .3f);
                        Gizmos.DrawLine(entry, entry + Quaternion.Euler(0, -45, 0) * v * .3f);
                    }
                }
                else if(connection.findClosest)
                {
                    DrawXZRectangle(_keyboardVisualizer.transform.TransformPoint(connection.ExitKeyCenter), 1f, 1f);
                    var exit = _keyboardVisualizer.transform.TransformPoint(connection.ExitKeyCenter);

                    if(connection.Level != null)
                    {
                        DrawXZRectangle(connection.Level.KeyboardVisualizer.transform.TransformPoint(connection.EntryKeyCenter), 1f, 1f);
                        var entry = connection.Level.KeyboardVisualizer.transform.TransformPoint(connection.EntryKeyCenter);

                        Gizmos.DrawLine(exit, entry);

                        var v = exit - entry;
                        v.Normalize();
                        Gizmos.DrawLine(entry, entry + Quaternion.Euler(0, 45, 0) * v * .3f);
                        Gizmos.DrawLine(entry, entry + Quaternion.Euler(0, -45, 0) * v * .3f);
                    }
                }
            }
        }


        /// <summary>
        /// Draws an axis-aligned rectangle flat in the XZ plane; with both sizes 1, the corners lie
        /// at center plus or minus 0.5 on X and Z.
        /// </summary>
        void DrawXZRectangle(Vector3 center, float xSize, float zSize)
        {
            float x = xSize / 2f;
            float z = zSize / 2f;
            Vector3 topLeft = center - (Vector3.right * x) + (Vector3.forward * z);
            Vector3 bottomLeft = topLeft - (Vector3.forward * zSize);
            Vector3 bottomRight = bottomLeft + (Vector3.right * xSize);
            Vector3 topRight = topLeft + (Vector3.right * xSize);

            Gizmos.DrawLine(topLeft, topRight);
            Gizmos.DrawLine(topLeft, bottomLeft);
            Gizmos.DrawLine(bottomLeft, bottomRight);
            Gizmos.DrawLine(topRight, bottomRight);
        }
    }
}
