// Stand-in for the Unity engine (UnityEngine.LayerMask): not the engine; enough for the game's scripts to run.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers; a name the project defines gets the next free user layer.
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            if (i < 0 && !string.IsNullOrEmpty(layerName) && names.Count < 32) { names.Add(layerName); i = names.Count - 1; }
            return i;
        }
    }
}
