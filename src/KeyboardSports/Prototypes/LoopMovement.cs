/*
 * Moves an object along node transforms. A coroutine detects arrival, waits delayAtNodes, then
 * picks the next index, while FixedUpdate steps toward the current node. Kinematic rigidbodies
 * move with MovePosition, dynamic ones through velocity, and objects without a rigidbody through
 * the transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Prototypes
{
public class LoopMovement : MonoBehaviour
{
    [SerializeField] private Transform[] pathNodes;
    [SerializeField] private float speed = 3f;
    [SerializeField] private int nextNode = 0;
    [SerializeField] private bool closedLoop = false;
    [SerializeField] private float delayAtNodes = 0f;

    private int direction = 1;
    private Rigidbody rigidbody;

    private void Start() {
        rigidbody = GetComponent<Rigidbody>();
        StartCoroutine(Run());
    }

    private IEnumerator Run() {
        while(true) {

            var currPos = (rigidbody != null) ? rigidbody.position : transform.position;
            var distToNode = Vector3.Distance(currPos, pathNodes[nextNode].position);
            // Arrival means being within 0.01 units of the node.
            if(distToNode < 0.01f) {
                yield return new WaitForSeconds(delayAtNodes);
                // Open paths bounce between the ends; with four nodes the index runs
                // 0,1,2,3,2,1,0,1, while a closed loop wraps from 3 back to 0.
                if(!closedLoop) {
                    if(nextNode == pathNodes.Length-1)
                        direction = -1;
                    else if(nextNode == 0)
                        direction = 1;
                    nextNode += direction;
                } else {
                    nextNode = (nextNode + 1) % pathNodes.Length;
                }
            }

            yield return null;
        }
    }

    private void FixedUpdate() {
        if(rigidbody != null) {
            if(rigidbody.isKinematic) {
                rigidbody.MovePosition(Vector3.MoveTowards(rigidbody.position, pathNodes[nextNode].position, speed * Time.fixedDeltaTime));
            } else {
                Vector3 newPos = Vector3.MoveTowards(rigidbody.position, pathNodes[nextNode].position, speed * Time.fixedDeltaTime);
                var deltaPos = newPos - rigidbody.position;
                // This velocity reaches the MoveTowards point in one physics step, so a dynamic
                // body travels there through the solver instead of being placed.
                rigidbody.velocity = (deltaPos) / Time.fixedDeltaTime;
            }
        } else
            transform.position = Vector3.MoveTowards(transform.position, pathNodes[nextNode].position, speed * Time.fixedDeltaTime);
    }
}
}
