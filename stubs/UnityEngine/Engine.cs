// Stand-in for the Unity player loop: scenes, the life cycle of behaviours, coroutines, Invoke, Destroy, Instantiate and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A loaded scene: its root objects.</summary>
    public class Scene
    {
        internal readonly List<GameObject> roots = new List<GameObject>();

        public Scene(string name) { this.name = name; }

        public string name { get; private set; }
        public GameObject[] GetRootGameObjects() { return this.roots.Where(g => !g.destroyed).ToArray(); }
    }

    /// <summary>What Unity's native side does: the host steps frames and names how each scene is built.</summary>
    public static class Engine
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        private static string pendingLevel;

        public static Scene ActiveScene { get; private set; } = new Scene("");
        public static Scene PersistentScene { get; private set; } = new Scene("DontDestroyOnLoad");
        public static Scene LoadingScene { get; private set; }

        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> SceneBuilder { get; set; }

        /// <summary>Scene names in build order (the index that OnLevelWasLoaded is given).</summary>
        public static List<string> SceneNames { get; } = new List<string>();

        public static int FrameCount { get; private set; }
        public static float FrameStep { get; set; } = 1f / 30f;

        /// <summary>Clears every scene, the clock and cached data, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (Scene s in new[] { ActiveScene, PersistentScene, LoadingScene })
                if (s != null)
                    foreach (GameObject root in s.roots.ToArray())
                        DestroyNow(root);
            ActiveScene = new Scene("");
            PersistentScene = new Scene("DontDestroyOnLoad");
            LoadingScene = null;
            pendingDestroy.Clear();
            pendingLevel = null;
            FrameCount = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.UnloadAll();
            UnityEngine.SceneBuilder.ForgetAssets();
            Debug.History.Clear();
        }

        #region Scenes

        public static void RequestLoad(string name) { pendingLevel = name; }

        /// <summary>Unloads the active scene (but what DontDestroyOnLoad keeps) and builds the named one.</summary>
        public static void LoadScene(string name)
        {
            pendingLevel = null;
            foreach (GameObject root in ActiveScene.roots.ToArray())
                DestroyNow(root);
            // A name not yet listed is appended and loaded here, whereas Unity's scene loading
            // refuses a scene that is not in the build settings and logs an error.
            int index = SceneNames.IndexOf(name);
            if (index < 0)
            {
                SceneNames.Add(name);
                index = SceneNames.Count - 1;
            }
            Scene scene = new Scene(name);
            LoadingScene = scene;
            try
            {
                SceneBuilder?.Invoke(name);
            }
            finally
            {
                LoadingScene = null;
            }
            ActiveScene = scene;
            Debug.Log("Loaded scene \"" + name + "\"");
            foreach (GameObject root in scene.roots.ToArray())
                Activate(root);
            foreach (MonoBehaviour b in Behaviours(true))
                CallMessage(b, "OnLevelWasLoaded", index);
        }

        public static void KeepOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            // The whole tree of the target's root is moved to the persistent scene, whereas Unity
            // applies DontDestroyOnLoad only to a root object (or a component on one) and only
            // logs a warning for a child.
            go = go.transform.root.gameObject;
            go.scene?.roots.Remove(go);
            SetScene(go, PersistentScene);
            PersistentScene.roots.Add(go);
        }

        private static void SetScene(GameObject go, Scene scene)
        {
            go.scene = scene;
            foreach (Transform c in go.transform.children)
                SetScene(c.gameObject, scene);
        }

        /// <summary>A GameObject outside every scene: a prefab or an asset. It gets no callbacks; its clones do.</summary>
        public static GameObject CreateAsset(string name) { return new GameObject(name, (Scene)null); }

        public static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (Scene s in new[] { PersistentScene, ActiveScene, LoadingScene })
            {
                if (s == null)
                    continue;
                foreach (GameObject root in s.roots.ToArray())
                    foreach (GameObject g in Hierarchy(root))
                        yield return g;
            }
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform c in root.transform.children.ToArray())
                foreach (GameObject g in Hierarchy(c.gameObject))
                    yield return g;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject g in AllGameObjects())
            {
                if (!g.activeInHierarchy || g.destroyed)
                    continue;
                if (type.IsInstanceOfType(g))
                    yield return g;
                foreach (Component c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        private static List<MonoBehaviour> Behaviours(bool activeOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in AllGameObjects())
            {
                if (activeOnly && !g.activeInHierarchy)
                    continue;
                foreach (Component c in g.components)
                    if (c is MonoBehaviour b && !b.destroyed && (!activeOnly || b.enabled))
                        list.Add(b);
            }
            return list;
        }

        #endregion

        #region Life cycle

        internal static void OnComponentAdded(Component c)
        {
            if (LoadingScene != null && c.gameObject.scene == LoadingScene)
                return;
            if (c is MonoBehaviour b && c.gameObject.activeInHierarchy)
                Wake(b);
        }

        internal static void OnActivationChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after || (LoadingScene != null && go.scene == LoadingScene))
                return;
            if (after)
                Activate(go);
            else
                foreach (GameObject g in Hierarchy(go))
                    if (g.activeSelf || g == go)
                        foreach (Component c in g.components.ToArray())
                            if (c is MonoBehaviour b)
                                Sleep(b);
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || !b.gameObject.activeInHierarchy || (LoadingScene != null && b.gameObject.scene == LoadingScene))
                return;
            if (b.enabledValue)
                Wake(b);
            else if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Invoke(b, "OnDisable");
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (GameObject g in Hierarchy(go))
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b && g.activeInHierarchy)
                            Wake(b);
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Invoke(b, "Awake");
                CallMessage(b, "OnApplicationPause", false);
            }
            if (b.enabledValue && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Invoke(b, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour b)
        {
            b.coroutines.Clear();
            if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Invoke(b, "OnDisable");
            }
        }

        /// <summary>The player leaves the app (true) or comes back to it (false): every active script gets OnApplicationPause.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours(true))
                CallMessage(b, "OnApplicationPause", paused);
        }

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, end of frame, destruction, scene change.</summary>
        public static void Step()
        {
            FrameCount++;
            Time.Advance(FrameStep);
            List<MonoBehaviour> behaviours = Behaviours(true);
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Invoke(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
                if (Runs(b) && b.started)
                    Invoke(b, "Update");
            foreach (MonoBehaviour b in Behaviours(false))
                ResumeCoroutines(b, false);
            foreach (MonoBehaviour b in behaviours)
                if (Runs(b) && b.started)
                    Invoke(b, "LateUpdate");
            foreach (MonoBehaviour b in Behaviours(false))
                ResumeCoroutines(b, true);
            Input.EndFrame();
            ProcessDestroy();
            if (pendingLevel != null)
                LoadScene(pendingLevel);
        }

        private static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy; }


        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in owner.coroutines.ToArray())
            {
                if (match(c))
                {
                    c.Done = true;
                    owner.coroutines.Remove(c);
                }
            }
        }

        private static void ResumeCoroutines(MonoBehaviour b, bool endOfFrame)
        {
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (Coroutine c in b.coroutines.ToArray())
                {
                    if (c.Done || b.destroyed || !b.coroutines.Contains(c) || c.ResumedFrame == FrameCount && !(c.Wait is Coroutine))
                        continue;
                    if (c.Ready(endOfFrame))
                    {
                        c.ResumedFrame = FrameCount;
                        Advance(c);
                        progress = true;
                    }
                }
            }
        }

        private static void Advance(Coroutine c)
        {
            c.Wait = null;
            c.WaitUntil = 0f;
            bool next;
            try
            {
                next = c.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                next = false;
            }
            if (!next)
            {
                c.Done = true;
                c.Owner.coroutines.Remove(c);
                return;
            }
            object y = c.Routine.Current;
            if (y is IEnumerator nested)
                y = StartCoroutine(c.Owner, nested, null) ?? (object)new Coroutine(c.Owner, nested, null) { Done = true };
            c.Wait = y;
            if (y is WaitForSeconds w)
                c.WaitUntil = Time.time + w.seconds;
            else if (y is WaitForSecondsRealtime r)
                c.WaitUntil = Time.realtimeSinceStartup + r.waitTime;
        }

        #endregion

        #region Destroy and Instantiate

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null)
                pendingDestroy.Add((obj, Time.time + t));
        }

        private static void ProcessDestroy()
        {
            foreach (var d in pendingDestroy.ToArray())
            {
                if (d.time > Time.time)
                    continue;
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>
        /// A Transform given here takes its whole GameObject with it, whereas Unity refuses to
        /// destroy a Transform component and logs an error telling the caller to destroy the
        /// GameObject instead.
        /// </summary>
        public static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Hierarchy(go).Reverse())
                {
                    foreach (Component c in g.components.ToArray())
                        DestroyComponent(c);
                    g.destroyed = true;
                }
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                go.scene?.roots.Remove(go);
            }
            else if (obj is Transform t)
                DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour b)
            {
                Sleep(b);
                if (b.awoken)
                    Invoke(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go)
                return CloneGameObject(go, parent, null);
            if (original is Component c)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                CloneGameObject(c.gameObject, parent, map);
                return map[c];
            }
            Object copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            map = map ?? new Dictionary<Object, Object>();
            Scene scene = parent != null ? parent.gameObject.scene : LoadingScene ?? ActiveScene;
            GameObject clone = CopyTree(original, map, scene);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component source && !(source is Transform))
                    Serialization.CopyFields(source, pair.Value, map);
            if (parent != null)
            {
                clone.transform.SetParentRaw(parent);
            }
            else
            {
                scene?.roots.Add(clone);
            }
            if (clone.activeInHierarchy && (LoadingScene == null || scene != LoadingScene))
                Activate(clone);
            return clone;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map, Scene scene)
        {
            GameObject g = new GameObject(original.name, scene);
            g.activeSelfValue = original.activeSelfValue;
            g.layer = original.layer;
            g.tag = original.tag;
            map[original] = g;
            Transform t = g.transform;
            map[original.transform] = t;
            t.localPosition = original.transform.localPosition;
            t.localRotation = original.transform.localRotation;
            t.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectValue = g;
                copy.name = g.name;
                if (c is Behaviour b)
                    ((Behaviour)copy).enabledValue = b.enabledValue;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject cg = CopyTree(child.gameObject, map, scene);
                cg.transform.SetParentRaw(t);
            }
            return g;
        }

        #endregion

        #region Messages

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m))
                return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[(type, name)] = m;
            return m;
        }

        internal static void Invoke(object target, string name) { CallMessage(target, name, null); }

        internal static bool CallMessage(object target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
                return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object arg = value;
                if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType)
                    arg = Activator.CreateInstance(ps[0].ParameterType);
                object result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour b)
                    StartCoroutine(b, routine, name);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value, bool broadcast)
        {
            IEnumerable<GameObject> targets = broadcast ? Hierarchy(go) : new[] { go };
            foreach (GameObject g in targets.ToArray())
            {
                if (!g.activeInHierarchy && g.scene != null)
                    continue;
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed)
                        CallMessage(c, name, value);
            }
        }

        #endregion
    }

    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return this.keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.Owner = owner;
            this.Routine = routine;
            this.MethodName = methodName;
        }

        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string MethodName;
        internal object Wait;
        internal float WaitUntil;
        internal bool Done;
        internal int ResumedFrame = -1;

        internal bool Ready(bool endOfFrame)
        {
            if (this.Wait is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            switch (this.Wait)
            {
                case WaitForSeconds _:
                    return Time.time >= this.WaitUntil;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= this.WaitUntil;
                case Coroutine inner:
                    return inner.Done;
                case WWW www:
                    return www.isDone;
                case AsyncOperation op:
                    return op.isDone;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { this.waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This starts and stays true in this stub, so a coroutine that yields one resumes at its
        /// next coroutine pass, whereas Unity's isDone stays false until the operation finishes.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }
}
