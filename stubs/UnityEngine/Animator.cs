// Stand-in for UnityEngine.Animator: parameters and triggers are stored; the current state's name
// changes only through Play(name), since animation controllers are engine assets (the host sets the
// state where the game's logic reads it). speed and enabled are kept; IK calls do nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public bool IsName(string name) => stateName == name || stateName != null && stateName.EndsWith("." + name);
    }

    public struct AnimatorTransitionInfo
    {
        internal string userName;
        public bool IsUserName(string name) => userName == name;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        internal readonly List<string> triggers = new List<string>();
        string state = "";
        string transition;

        public float speed { get; set; } = 1;

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;

        /// <summary>Whether the trigger was set and not yet consumed (a host reads what the game asked for).</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);

        /// <summary>Takes a set trigger, as a transition would (the host plays the state the trigger leads to).</summary>
        public bool ConsumeTrigger(string name) => triggers.Remove(name);

        public void Play(string stateName) { state = stateName; transition = null; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { stateName = state };
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => new AnimatorTransitionInfo { userName = transition };
        public bool IsInTransition(int layerIndex) => transition != null;

        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) { }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
    }
}
