/*
 * Drives a looping audio source from the roomba's events: it starts silent, OnMove fades it down
 * and sets pitch from speed, and OnSuck raises it.
 */
using UnityEngine;

namespace Bull
{
    public class RoombaAudio : MonoBehaviour
    {
        [SerializeField] private RoombaOpponent roomba;
        [SerializeField] private AudioSource source;

        void Start()
        {
            roomba.OnMove += Roomba_OnMove;
            roomba.OnSuck += Roomba_OnSuck;

            source.Play();
            source.pitch = 0;
            source.volume = 0;
        }

        private void Roomba_OnSuck(float obj)
        {
            // While sucking, OnMove's fade of 4 per second runs first in the same frame, so the
            // volume climbs by a net 2 per second toward 0.4.
            source.volume = Mathf.MoveTowards(source.volume, 0.4f, Time.deltaTime * 6f);
        }

        private void Roomba_OnMove(float speed)
        {
            source.volume = Mathf.MoveTowards(source.volume, 0f, Time.deltaTime * 4f);
            // The pitch target is 0.9 plus a quarter of the speed, so a speed of 2 aims at pitch
            // 1.4.
            source.pitch = Mathf.MoveTowards(source.pitch, 0.9f + speed * 0.25f, Time.deltaTime * 5f);
        }

        void Update()
        {
        }
    }
}
