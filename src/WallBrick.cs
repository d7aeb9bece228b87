/*
 * Keeps a wall brick fixed as a kinematic trigger until a rigidbody carrying Opponent or IntroGong
 * enters it. The brick then becomes a physics body flung away from the hit point, hides the flat
 * pieces found beneath it in Start, and plays break and impact sounds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using KeyboardSports;

public class WallBrick : MonoBehaviour
{
    Rigidbody rigid;
    Collider col;

    [SerializeField] private List<AudioClip> sfxOnBreak;
    [SerializeField] private List<AudioClip> sfxOnImpact;
    
    List<WallBrickFlat> flatBricks;
    private bool didBreak;

    /// <summary>
    /// Static, so it is shared by every brick: when many bricks break together, the impact sound
    /// plays at most once per 0.1 s. Break sounds are not limited this way.
    /// </summary>
    static float nextBreakWallSfx;
    
    void Start()
    {
        rigid = GetComponent<Rigidbody>();
        col = GetComponent<Collider>();

        rigid.solverIterations -= 1;
        rigid.isKinematic = true;
        col.isTrigger = true;

        flatBricks = new List<WallBrickFlat>();
        // A capsule of radius 0.5 from the brick centre to 3 units below collects the
        // WallBrickFlat pieces lying under this brick.
        Collider[] cols = Physics.OverlapCapsule( transform.position, transform.position + Vector3.down * 3f, 0.5f );

        for( int i = 0, len = cols.Length; i < len; i++ )
        {
            WallBrickFlat brick = cols[i].GetComponent<WallBrickFlat>();

            if( brick != null )
            {
                flatBricks.Add( brick );
            }
        }
    }


    private void OnTriggerEnter( Collider otherCol )
    {
        if( didBreak )
        {
            return;
        }

        // A collider without a rigidbody cannot carry Opponent or IntroGong, so it is ignored.
        if( otherCol.attachedRigidbody == null )
        {
            return;
        }
        
        Opponent opponent = otherCol.attachedRigidbody.GetComponent<Opponent>();
        IntroGong gong = otherCol.attachedRigidbody.GetComponent<IntroGong>();

        Vector3 hitPos = otherCol.attachedRigidbody.position;

        if( opponent != null || gong != null )
        {
            gameObject.layer = (int)SRLayers.ArenaWallStoneDidBreak;


            rigid.isKinematic = false;

            Vector3 fromHitDir = transform.position - hitPos;
            fromHitDir.y = 0;

            // Example: a brick at (1, 0, 0) hit from (0, 1, 0) has its direction flattened to (1,
            // 0, 0), giving a velocity of about (5, 2, 0) plus up to 0.4 of random jitter. A hit
            // from directly above flattens to zero, leaving only the jitter and the upward push.
            rigid.velocity = fromHitDir.normalized * 5f + UnityEngine.Random.onUnitSphere * 0.4f + Vector3.up * 2f;

            col.isTrigger = false;

            for( int i = 0, len = flatBricks.Count; i < len; i++ )
            {
                if( flatBricks[i].isVisible )
                {
                    flatBricks[i].Hide();
                }
            }


            if( Time.time > nextBreakWallSfx )
            {
                nextBreakWallSfx = Time.time + 0.1f;
                AudioManager.Instance.shortEffects.Play( sfxOnImpact, s =>
                {
                    s.volume = UnityEngine.Random.Range( 0.7f, 0.9f );
                    s.pitch = UnityEngine.Random.Range( 0.95f, 1f );
                }, true );
            }
            
            AudioManager.Instance.shortEffects.Play( sfxOnBreak, ( s ) =>
            {
                s.volume = UnityEngine.Random.Range( 0.7f, 0.9f );
                s.pitch = UnityEngine.Random.Range( 0.9f, 1.1f );
            }, true );
        }
    }
}
