// Stand-in for the Unity engine (UnityEngine.Animator): not the engine; enough for the game's scripts to run.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get { return 1f; } }
        public bool IsName(string name) { return state == name; }
    }

    // A parameter store; every state counts as finished at once (normalizedTime 1, no transition).
    public class Animator : Behaviour
    {
        [System.NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        Dictionary<string, string> triggerStates = new Dictionary<string, string>();
        [System.NonSerialized] string state = "";

        /// <summary>Stub-only: SetTrigger(trigger) makes the current state stateName (for IsName).</summary>
        public void SetStateTable(string trigger, string stateName) { triggerStates[trigger] = stateName; }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            string s;
            if (triggerStates.TryGetValue(name, out s)) state = s;
        }

        public void ResetTrigger(string name) { parameters[name] = false; }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
        public void Update(float deltaTime) { }
    }
}
