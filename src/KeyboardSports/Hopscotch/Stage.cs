/*
 * Serializable description of one hopscotch stage: its block keys, cleared state, camera, entry,
 * exit and corner positions, keyboard, and the isComingFromIntroAnim flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KeyboardSports.Hopscotch
{
    [Serializable]
    public class Stage
    {
        public string Name = "Stage";
        public List<BlockConfig> BlockKeys;
        public bool Cleared;
        public Vector3 TopLeftCorner;
        public Vector3 CamPos;
        public Vector3 EntryPos;      
        public Vector3 ExitPos;                           
        public KeyboardVisualizer Keyboard;          
        public bool isComingFromIntroAnim;             
    }
}
