/*
 * A serializable value type that holds four separate bytes as the public fields b1 to b4.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.Common;
using CodeStage.AntiCheat.ObscuredTypes;



namespace CodeStage.AntiCheat.Common
{
    [Serializable]
    public struct ACTkByte4
    {
        public byte b1;
        public byte b2;
        public byte b3;
        public byte b4;
    }
}
