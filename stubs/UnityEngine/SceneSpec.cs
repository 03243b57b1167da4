// Stand-in for the contents of Unity scene files: what each scene holds at its top, and the few facts the builder can't read from the code:
// counts of arrays, extra components on a blank object, assets by path, objects that start inactive.
using System.Collections.Generic;

namespace UnityEngine
{
    public class SceneObject
    {
        public SceneObject(string name, params string[] components)
        {
            this.Name = name;
            this.Components = components;
        }

        public string Name { get; private set; }
        public string[] Components { get; private set; }
        public bool Active { get; set; } = true;
        public string Tag { get; set; }
    }

    public class SceneSpec
    {
        public Dictionary<string, List<SceneObject>> Scenes { get; } = new Dictionary<string, List<SceneObject>>();

        /// <summary>Scene name → what builds the parts of that scene the generic filling can't (runs after the named objects are made).</summary>
        public Dictionary<string, System.Action> Setup { get; } = new Dictionary<string, System.Action>();

        /// <summary>Scene name → what links the scene's buttons to their handlers (runs after every reference is filled, before Awake).</summary>
        public Dictionary<string, System.Action> Linked { get; } = new Dictionary<string, System.Action>();

        /// <summary>Game types that are one object per field that holds them, not the scene's one.</summary>
        public HashSet<string> OnePerField { get; } = new HashSet<string>();

        /// <summary>"Type.field" → how many elements an array or list of objects gets.</summary>
        public Dictionary<string, int> Counts { get; } = new Dictionary<string, int>();

        /// <summary>"Type.field" → component types added beside the field's own on its blank object.</summary>
        public Dictionary<string, string[]> Extra { get; } = new Dictionary<string, string[]>();

        /// <summary>"Type.field" → the Resources path of the asset it holds.</summary>
        public Dictionary<string, string> Assets { get; } = new Dictionary<string, string>();

        /// <summary>"Type.field" → the component type a field of a base type gets.</summary>
        public Dictionary<string, string> Types { get; } = new Dictionary<string, string>();

        /// <summary>"Type.field" of fields that hold a prefab though their name doesn't say so.</summary>
        public HashSet<string> Prefabs { get; } = new HashSet<string>();

        /// <summary>"Type.field" of game-type fields that get an object of their own, not the scene's one.</summary>
        public HashSet<string> Own { get; } = new HashSet<string>();

        /// <summary>"Type.field" of references the scene leaves empty.</summary>
        public HashSet<string> Empty { get; } = new HashSet<string>();

        /// <summary>Whether any entry names this "Type.field" (a field of a subclass overrides its base class's entry).</summary>
        public bool Knows(string key)
        {
            return this.Counts.ContainsKey(key) || this.Extra.ContainsKey(key) || this.Assets.ContainsKey(key) || this.Types.ContainsKey(key)
                || this.Prefabs.Contains(key) || this.Own.Contains(key) || this.Empty.Contains(key) || this.Inactive.Contains(key);
        }

        /// <summary>"Type.field" of blank objects that start inactive.</summary>
        public HashSet<string> Inactive { get; } = new HashSet<string>();
    }
}
