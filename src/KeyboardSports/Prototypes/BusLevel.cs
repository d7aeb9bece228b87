/*
 * Runs a bus-ride stage in which pooled road sections and cars scroll past while the player works
 * toward the escape key. GameSequence blocks input during the intro and starts InfiniteRoad.
 * InfiniteRoad measures a scroll speed from the moving notBus transform, starts SpawnCars, and
 * then recycles, re-chains and slides the sections and cars left every frame. Meanwhile
 * GameSequence waits for an escape press and walks the player to the key nearest the escape key.
 * Any other key press during that walk sends it back to waiting for escape. After an uninterrupted
 * walk, a scripted move puts the player on the escape key, raises them and fades out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
    public class BusLevel : StagesLevel
    {
        [SerializeField] private Animator busLeaveAnim;
        /// <summary>
        /// Seconds that input stays blocked at the start before the driver animation begins and
        /// control returns.
        /// </summary>
        [SerializeField] private float busDriverAnimDelay = 2f;
        [SerializeField] private Transform notBus;
        [SerializeField] private Animator busDriver;
        [SerializeField] private List<RoadSection> availableSections;
        [SerializeField] private Transform firstSectionPos;
        /// <summary>
        /// How far along x a section's Rightmost point may fall behind the camera before it returns
        /// to the pool; cars use twice this distance.
        /// </summary>
        [SerializeField] private float recycleDistance = 20f;
        [SerializeField] private Transform escapeKey;
        [SerializeField] private Animator escapePad;
        [SerializeField] private List<Transform> availableCars;
        [SerializeField] private List<Transform> carSpawnPoints;
        /// <summary>
        /// The wait between car spawns is drawn at random between min and max.
        /// </summary>
        [SerializeField] private floatRange carSpawnInterval;
        /// <summary>
        /// Cars scroll at busVelocity times this factor, so with the default of 2 they pass twice
        /// as fast as the road.
        /// </summary>
        [SerializeField] private float carVelocityFactor = 2f;

        /// <summary>
        /// Scroll speed in units per second; InfiniteRoad replaces this default with a measured
        /// value.
        /// </summary>
        private float busVelocity = 10f;
        /// <summary>
        /// Placed sections in chain order; the last one is where the next section attaches.
        /// </summary>
        private List<RoadSection> usedSections = new List<RoadSection>();
        /// <summary>
        /// Active cars; a car moves between this list and availableCars as it is spawned and
        /// recycled.
        /// </summary>
        private List<Transform> usedCars = new List<Transform>();

        public override void Initialize(Keyboard keyboard)
        {
            base.Initialize(keyboard);
        }

        protected override IEnumerator GameSequence()
        {
            _automaticTransitionsCo = StartCoroutine(AutomaticTransitions());

            _playerKillable = _player.GetComponent<Killable>();

            if (_playerKillable != null)
            {
                _playerKillable.OnKill += Restart;
            }

            CameraFader.Instance.SetBlack(false);

            // InfiniteRoad keeps running in parallel for the rest of the level.
            _player.IgnoreInput = true;
            StartCoroutine(InfiniteRoad());
            yield return new WaitForSeconds(busDriverAnimDelay);
            busDriver.SetBool("Driving", true);
            _player.IgnoreInput = false;

            // lastKey holds the most recent key press; the loop below reads it to detect an
            // interruption of the walk to the escape key.
            Keyboard.Key lastKey = null;
            _keyboardVisualizer.keyboard.OnKeyDown += k => lastKey = k;
            
            // The player first walks to this key and only afterwards moves the rest of the way
            // onto the escape key.
            var closestToEscape = _keyboardVisualizer.GetClosestKey(escapeKey.position);
            
            bool waitForEscape = true;
            
            // Each pass waits for escape if needed and starts the walk; a key press during the
            // walk returns to waiting, and a walk that ends with no press breaks out.
            while (true)
            {
                if (waitForEscape)
                {
                    yield return new WaitUntil(() => _keyboardVisualizer.keyboard.IsEscapeFirstDownFrame);
                    // Presses recorded up to this frame are discarded, so only later presses count
                    // as an interruption.
                    lastKey = null;
                    waitForEscape = false;
                    _player.Movement.MoveTo(closestToEscape, Time.deltaTime);
                }

                if (lastKey != null)
                {
                    waitForEscape = true;
                }
                else if (!_player.Movement.IsMoving)
                {
                    // Input is locked so nothing can redirect the final approach.
                    _player.IgnoreInput = true;
                    
                    _player.Movement.MoveTo(escapeKey.position, Time.deltaTime);
                    break;
                }
                yield return null;
            }

            // The normal move must finish before BlindMovement takes over the player and its
            // animator.
            yield return new WaitUntil(() => !_player.Movement.IsMoving);

            BlindMovement transitionMovement = _player.GetComponent<BlindMovement>();
            transitionMovement.Initialize(_keyboardVisualizer, _player.transform.position, _player.transform.forward);
            _player.Animator.Initialize(transitionMovement);

            transitionMovement.MoveTo(escapeKey.position, Time.deltaTime);

            // If the movement stops while still 0.01 or more from the key, the move is reissued;
            // the wait ends once the player is within 0.01.
            yield return new WaitUntil(() =>
            {
                float dist = Vector3.Distance(_player.transform.position, escapeKey.position);
                if (!transitionMovement.IsMoving && dist >= 0.01f)
                {
                    Debug.Log("Tsk, tsk, tsk... Got stuck in the transition again. Had to use hotfix.");
                    transitionMovement.MoveTo(escapeKey.position, Time.deltaTime);
                }

                return dist < 0.01f;
            }); // slightly inaccurate fix, better than getting stuck :/

            escapePad.SetBool("Activated", true);
            // For about one second the player moves one unit up its own axis each frame, so the
            // height reached depends on frame rate; at 60 fps it is about 60 units.
            float timer = 0;
            while (timer < 1f)
            {
                _player.transform.Translate(Vector3.up);
                timer += Time.deltaTime;
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            CameraFader.Instance.SetBlack(true);
            
            // Leaves with no connection once the screen is black.
            StartCoroutine(TransitionOut(null, false));
        }

        /// <summary>
        /// Measures busVelocity once, then updates sections and cars every frame for as long as the
        /// coroutine runs.
        /// </summary>
        private IEnumerator InfiniteRoad()
        {
            busLeaveAnim.Play("BusLeave");
            // The BusLeave clip is found by name; if no clip matches, duration stays 0 and the
            // measurement starts at once.
            float duration = 0;
            RuntimeAnimatorController ac = busLeaveAnim.runtimeAnimatorController;
            for (int i = 0; i < ac.animationClips.Length; i++)
            {
                if (ac.animationClips[i].name == "BusLeave")
                {
                    duration = ac.animationClips[i].length;
                    break;
                }
            }
            // Samples notBus halfway through the clip and again 0.1 s later. For example, an x
            // shift of 1.2 gives busVelocity 12; only the x distance is used, and its sign is
            // dropped.
            yield return new WaitForSeconds(duration/2);
            Vector3 pos1 = notBus.position;
            var measureTime = 0.1f;
            yield return new WaitForSeconds(0.1f);
            Vector3 pos2 = notBus.position;
            busVelocity = Mathf.Abs((pos2 - pos1).x)/measureTime;

            // Spawning starts only after busVelocity is known, because car speed is scaled from
            // it.
            StartCoroutine(SpawnCars());
            
            while (true)
            {
                ManageRoadSections();
                ManageCars();
                yield return null;
            }
        }

        /// <summary>
        /// Each cycle activates a random pooled car, facing -x, at a random spawn point; an empty
        /// pool skips the spawn but still waits.
        /// </summary>
        private IEnumerator SpawnCars()
        {
            while (true)
            {
                if (availableCars.Count > 0)
                {
                    int carIndex = UnityEngine.Random.Range(0, availableCars.Count);
                    int spawnPointIndex = UnityEngine.Random.Range(0, carSpawnPoints.Count);
                    availableCars[carIndex].rotation = Quaternion.LookRotation(Vector3.left);
                    availableCars[carIndex].position = carSpawnPoints[spawnPointIndex].position;
                    availableCars[carIndex].gameObject.SetActive(true);
                    usedCars.Add(availableCars[carIndex]);
                    availableCars.RemoveAt(carIndex);
                }

                var delay = UnityEngine.Random.Range(carSpawnInterval.min, carSpawnInterval.max);
                yield return new WaitForSeconds(delay);
            }
        }

        private void ManageCars()
        {
            // The backward walk keeps indices valid during RemoveAt. With recycleDistance 20 and
            // camera x 5, a car at x -36 is recycled, since 41 > 40.
            for (int i = usedCars.Count - 1; i >= 0; i--)
            {
                float dist = _camPos.position.x - usedCars[i].position.x;
                if (dist > 0 && Mathf.Abs(dist) > recycleDistance * 2)
                {
                    availableCars.Add(usedCars[i]);
                    usedCars[i].gameObject.SetActive(false);
                    usedCars.RemoveAt(i);
                }
            }

            for (int i = usedCars.Count - 1; i >= 0; i--)
            {
                usedCars[i].transform.position += Vector3.left * busVelocity * carVelocityFactor * Time.deltaTime;
            }
        }

        private void ManageRoadSections()
        {
            // Sections whose Rightmost x is more than recycleDistance behind the camera return to
            // the pool.
            for (int i = usedSections.Count - 1; i >= 0; i--)
            {                
                float dist = _camPos.position.x - usedSections[i].Rightmost.x;
                if (dist > 0 && Mathf.Abs(dist) > recycleDistance)
                {
                    availableSections.Add(usedSections[i]);
                    usedSections.RemoveAt(i);
                }
            }
            
            // The loop runs once per pooled section and draws a random one each time, so the pool
            // empties every frame. The first section goes at firstSectionPos when the chain is
            // empty; each later one goes at the previous section's Rightmost point.
            for (int i = availableSections.Count - 1; i >= 0; i--)
            {
                int rIndex = UnityEngine.Random.Range(0, availableSections.Count);
                if (usedSections.Count == 0)
                {
                    availableSections[rIndex].transform.position = firstSectionPos.position;
                }
                else
                {
                    availableSections[rIndex].transform.position = usedSections[usedSections.Count - 1].Rightmost;
                }
                usedSections.Add(availableSections[rIndex]);
                availableSections.RemoveAt(rIndex);
            }

            // Every placed section moves by the same offset, so the joins made above stay closed.
            for (int i = usedSections.Count - 1; i >= 0; i--)
            {
                usedSections[i].transform.position += Vector3.left * busVelocity * Time.deltaTime;
            }
        }

        public override void RestartCleanup()
        {
        }
    }
}
