// Stand-in for Unity's Animator: it keeps its parameters and the state last played per layer, and animates nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
        LeftToes, RightToes, LeftEye, RightEye, Jaw, UpperChest = 54
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        // A state name or "Layer.State", as played.
        public bool IsName(string name) { return state != null && Short(name) == Short(state); }
        static string Short(string name) { return name.Substring(name.LastIndexOf('.') + 1); }
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        [NonSerialized] readonly Dictionary<int, string> states = new Dictionary<int, string>();
        float playSpeed = 1f;
        bool rootMotion = true;

        // FNV-1a: the same name always gives the same id.
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public float speed { get { return playSpeed; } set { playSpeed = value; } }
        public bool applyRootMotion { get { return rootMotion; } set { rootMotion = value; } }

        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        // No state machine consumes triggers here, so a trigger stays set until ResetTrigger.
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { object v; return parameters.TryGetValue(id, out v) && v is bool b && b; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { object v; return parameters.TryGetValue(id, out v) && v is float f ? f : 0f; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { object v; return parameters.TryGetValue(id, out v) && v is int i ? i : 0; }

        /// <summary>
        /// Stores the name at once, on layer 0 when layer is -1, and ignores normalizedTime; Unity
        /// picks the first layer that holds the state and applies it on its next update.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { states[Math.Max(layer, 0)] = stateName; }
        /// <summary>
        /// Switches at once, as Play does; Unity blends into the state over the given duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Play(stateName, layer); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { string s; states.TryGetValue(layerIndex, out s); return new AnimatorStateInfo(s); }

        // The descendant named like the bone (e.g. "Spine"), or null.
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            // Unity maps bones through the humanoid Avatar, not by name.
            string n = humanBoneId.ToString();
            return GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == n);
        }
    }
}
