// Stand-in for Unity's scene loading: the objects a host names first, then every null serialized
// reference filled as a scene file would, and only then Awake and OnEnable (Engine.LoadScene runs those).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;


namespace UnityEngine
{
    public class SceneBuilder
    {
        private readonly SceneSpec spec;
        private readonly Queue<(Component component, GameObject prefabRoot)> pending = new Queue<(Component, GameObject)>();
        private static List<ScriptableObject> assets;

        public SceneBuilder(SceneSpec spec)
        {
            this.spec = spec;
        }

        /// <summary>Every ScriptableObject asset under Resources, loaded once.</summary>
        private static List<ScriptableObject> Assets
        {
            get
            {
                if (assets == null)
                {
                    assets = new List<ScriptableObject>();
                    if (Directory.Exists(Resources.RootPath))
                        foreach (string file in Directory.GetFiles(Resources.RootPath, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                        {
                            string path = Path.ChangeExtension(Path.GetRelativePath(Resources.RootPath, file), null).Replace('\\', '/');
                            if (Resources.Load(path, typeof(ScriptableObject)) is ScriptableObject so)
                                assets.Add(so);
                        }
                }
                return assets;
            }
        }

        public static void ForgetAssets() { assets = null; }

        public void Build(string sceneName)
        {
            if (!this.spec.Scenes.TryGetValue(sceneName, out List<SceneObject> objects))
                throw new ArgumentException("No scene named " + sceneName);
            foreach (SceneObject o in objects)
            {
                GameObject go = new GameObject(o.Name);
                go.SetActive(o.Active);
                if (o.Tag != null)
                    go.tag = o.Tag;
                foreach (string typeName in o.Components)
                {
                    Type type = Serialization.FindType(typeName) ?? throw new ArgumentException("No component type " + typeName);
                    go.AddComponent(type);
                }
            }
            if (this.spec.Setup.TryGetValue(sceneName, out Action setup))
                setup();
            foreach (GameObject root in Engine.LoadingScene.GetRootGameObjects())
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                    this.pending.Enqueue((c, null));
            while (this.pending.Count > 0)
            {
                var (component, prefabRoot) = this.pending.Dequeue();
                if (component is MonoBehaviour)
                    this.Fill(component, component, component.gameObject, prefabRoot, 0);
            }
            if (this.spec.Linked.TryGetValue(sceneName, out Action link))
                link();
        }

        private static bool IsGameType(Type t) { return t.Assembly != typeof(Object).Assembly; }

        private static bool Empty(object value)
        {
            // An empty array or list counts as unset here and is filled again unless the host
            // lists its key in Empty, while a Unity scene keeps a serialized empty collection
            // empty.
            return value == null || value is Object o && o == null || value is ICollection c && c.Count == 0;
        }

        /// <summary>Fills the null serialized references of target (a component or a serializable class inside one).</summary>
        private void Fill(object target, Component owner, GameObject holder, GameObject prefabRoot, int depth)
        {
            if (depth > 4)
                return;
            foreach (FieldInfo f in Serialization.SerializedFields(target.GetType()))
            {
                if (!Empty(f.GetValue(target)))
                    continue;
                string key = this.spec.Knows(target.GetType().Name + "." + f.Name) ? target.GetType().Name + "." + f.Name : f.DeclaringType.Name + "." + f.Name;
                if (this.spec.Empty.Contains(key))
                    continue;
                Type t = f.FieldType;
                if (t.IsArray || Serialization.IsList(t))
                {
                    Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    if (!typeof(Object).IsAssignableFrom(e) && !Serialization.IsSerializableClass(e))
                        continue;
                    List<object> items = new List<object>();
                    if (typeof(ScriptableObject).IsAssignableFrom(e) && !this.spec.Counts.ContainsKey(key))
                        items.AddRange(Assets.Where(e.IsInstanceOfType));
                    else
                        for (int i = 0; i < this.spec.Counts.GetValueOrDefault(key); i++)
                            items.Add(this.Make(e, f.Name + " " + i, key, owner, holder, prefabRoot, depth, true));
                    if (t.IsArray)
                    {
                        Array a = Array.CreateInstance(e, items.Count);
                        for (int i = 0; i < items.Count; i++)
                            a.SetValue(items[i], i);
                        f.SetValue(target, a);
                    }
                    else
                    {
                        IList list = (IList)Activator.CreateInstance(t);
                        foreach (object item in items)
                            list.Add(item);
                        f.SetValue(target, list);
                    }
                }
                else if (typeof(Object).IsAssignableFrom(t))
                    f.SetValue(target, this.Make(t, f.Name, key, owner, holder, prefabRoot, depth, false));
                else if (Serialization.IsSerializableClass(t) && f.GetValue(target) != null)
                    this.Fill(f.GetValue(target), owner, holder, prefabRoot, depth + 1);
            }
        }

        /// <summary>The object a serialized reference of type t gets.</summary>
        private object Make(Type t, string name, string key, Component owner, GameObject holder, GameObject prefabRoot, int depth, bool distinct)
        {
            if (this.spec.Assets.TryGetValue(key, out string path))
                return Resources.Load(path, t);
            if (typeof(ScriptableObject).IsAssignableFrom(t))
                return Assets.FirstOrDefault(a => t.IsInstanceOfType(a) && a.name == name) ?? Assets.FirstOrDefault(t.IsInstanceOfType);
            if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
                return this.MakeAsset(t, name);
            bool prefab = name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase) || this.spec.Prefabs.Contains(key);
            if (prefab)
            {
                GameObject template = Engine.CreateAsset(name);
                this.AddComponents(template, t, key, template);
                return t == typeof(GameObject) ? template : (object)template.GetComponent(t);
            }
            if (this.spec.Types.TryGetValue(key, out string typeName))
                t = Serialization.FindType(typeName);
            if (IsGameType(t) && !distinct && prefabRoot == null && !this.spec.Own.Contains(key) && !this.Distinct(owner.GetType(), t))
            {
                List<Component> candidates = Object.FindObjectsOfType(t).OfType<Component>()
                    .Concat(Engine.LoadingScene.GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<Component>(true)).Where(t.IsInstanceOfType)).ToList();
                Component existing = candidates.FirstOrDefault(c => c.GetType() == t) ?? candidates.FirstOrDefault();
                if (existing != null)
                    return existing;
                GameObject root = new GameObject(t.Name);
                this.AddComponents(root, t, key, null);
                return root.GetComponent(t);
            }
            if (IsGameType(t) && !distinct && prefabRoot != null && typeof(Component).IsAssignableFrom(t))
            {
                Component inPrefab = prefabRoot.GetComponentsInChildren<Component>(true).FirstOrDefault(t.IsInstanceOfType);
                if (inPrefab != null)
                    return inPrefab;
            }
            GameObject child = new GameObject(name);
            child.transform.SetParent(holder.transform, false);
            if (this.spec.Inactive.Contains(key))
                child.SetActive(false);
            this.AddComponents(child, t, key, prefabRoot);
            return t == typeof(GameObject) ? child : (object)child.GetComponent(t);
        }

        /// <summary>
        /// A type the host names so, or one the owner holds in several fields, is one object per field;
        /// any other game type is the scene's one component of that type.
        /// </summary>
        private bool Distinct(Type ownerType, Type t)
        {
            return this.spec.OnePerField.Contains(t.Name) || Serialization.SerializedFields(ownerType).Count(f => f.FieldType == t) > 1;
        }

        private void AddComponents(GameObject go, Type t, string key, GameObject prefabRoot)
        {
            if (typeof(Component).IsAssignableFrom(t) && t != typeof(Transform))
                go.AddComponent(t.IsAbstract ? ConcreteType(t) : t);
            if (this.spec.Extra.TryGetValue(key, out string[] extra))
                foreach (string typeName in extra)
                    if (go.GetComponent(Serialization.FindType(typeName)) == null)
                        go.AddComponent(Serialization.FindType(typeName));
            foreach (Component c in go.GetComponents<Component>())
                this.pending.Enqueue((c, prefabRoot));
        }

        private static Type ConcreteType(Type t)
        {
            return t == typeof(Renderer) ? typeof(MeshRenderer) : t == typeof(Collider) ? typeof(BoxCollider) : t;
        }

        private object MakeAsset(Type t, string name)
        {
            if (t == typeof(Texture) || t == typeof(Texture2D))
                return new Texture2D(2, 2) { name = name };
            if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null)
                return null;
            Object asset = (Object)Activator.CreateInstance(t);
            asset.name = name;
            return asset;
        }
    }
}
