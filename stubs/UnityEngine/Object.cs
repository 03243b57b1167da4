// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;
        private static int nextId;
        private readonly int instanceId = ++nextId;

        public string name
        {
            get { return this.objectName ?? ""; }
            set { this.objectName = value; }
        }

        internal Object ShallowCopy() { return (Object)this.MemberwiseClone(); }


        public override string ToString() { return this.name + " (" + this.GetType().Name + ")"; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this.destroyed; }

        public override int GetHashCode() { return this.instanceId; }

        private static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(b, null))
                return !Alive(a);
            if (ReferenceEquals(a, null))
                return !Alive(b);
            return false;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjects(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type).ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal Scene scene;


        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            this.scene = Engine.LoadingScene ?? Engine.ActiveScene;
            this.scene?.roots.Add(this);
            this.AddComponentInternal(typeof(Transform));
            foreach (Type t in components)
                this.AddComponent(t);
        }

        internal GameObject(string name, Scene scene)
        {
            this.name = name;
            this.scene = scene;
            this.AddComponentInternal(typeof(Transform));
        }

        public Transform transform { get { return (Transform)this.components[0]; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return this.activeSelfValue; } }
        public bool activeInHierarchy { get { return this.activeSelfValue && !this.destroyed && (this.transform.parent == null ? this.scene != null : this.transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == this.activeSelfValue)
                return;
            bool before = this.activeInHierarchy;
            this.activeSelfValue = value;
            Engine.OnActivationChanged(this, before);
        }

        /// <summary>
        /// Compares strings only and never checks that the tag is defined, unlike Unity, which
        /// reports an error for a tag that is not defined; here such a tag just gives false.
        /// </summary>
        public bool CompareTag(string t) { return this.tag == t; }

        public T AddComponent<T>() where T : Component { return (T)this.AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = this.AddComponentInternal(type);
            Engine.OnComponentAdded(c);
            return c;
        }

        internal Component AddComponentInternal(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (this.GetComponent(r.type) == null)
                    this.AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectValue = this;
            c.name = this.name;
            Serialization.Normalize(c);
            this.components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)this.GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return this.components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return this.components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return this.GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return this.transform.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return this.transform.GetComponentInParent<T>(); }

        /// <summary>
        /// The options argument is ignored, so a message that no method receives is not reported
        /// here, unlike Unity, which logs an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Engine.SendMessage(this, methodName, value, false); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Engine.SendMessage(this, methodName, value, true); }

        /// <summary>
        /// Matches the whole name only. A name containing '/' is not walked as a hierarchy path as
        /// it is in Unity, so it finds an object only if one is named with that exact string.
        /// </summary>
        public static GameObject Find(string name) { return Engine.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject { get { return this.gameObjectValue; } }
        public Transform transform { get { return this.gameObjectValue?.transform; } }

        public T GetComponent<T>() { return this.gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return this.gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return this.gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return this.gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return this.gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return this.gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string t) { return this.gameObject.CompareTag(t); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { this.gameObject.SendMessage(methodName, value, options); }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return this.parentValue; }
            set { this.SetParent(value); }
        }

        public void SetParent(Transform p) { this.SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this.parentValue)
                return;
            Vector3 pos = this.position;
            bool before = this.gameObject.activeInHierarchy;
            if (this.parentValue != null)
                this.parentValue.children.Remove(this);
            else
                this.gameObject.scene?.roots.Remove(this.gameObject);
            this.parentValue = p;
            if (p != null)
            {
                p.children.Add(this);
                this.gameObject.scene = p.gameObject.scene;
            }
            else
            {
                this.gameObject.scene = Engine.LoadingScene ?? Engine.ActiveScene;
                this.gameObject.scene?.roots.Add(this.gameObject);
            }
            // Only the world position is restored, unlike Unity, which with worldPositionStays
            // also keeps world rotation and scale. Here localRotation and localScale keep their
            // old values, so the world rotation and scale change to follow the new parent.
            if (worldPositionStays)
                this.position = pos;
            Engine.OnActivationChanged(this.gameObject, before);
        }

        internal void SetParentRaw(Transform p)
        {
            this.parentValue = p;
            p.children.Add(this);
        }

        public Transform root { get { Transform t = this; while (t.parent != null) t = t.parent; return t; } }
        public int childCount { get { return this.children.Count; } }
        public Transform GetChild(int index) { return this.children[index]; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public Transform FindChild(string n) { return this.Find(n); }

        public new T GetComponentInParent<T>()
        {
            for (Transform t = this; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            if (includeInactive || this.gameObject.activeInHierarchy)
            {
                found.AddRange(this.gameObject.GetComponents<T>());
                foreach (Transform child in this.children)
                    found.AddRange(child.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        public IEnumerator GetEnumerator() { return this.children.ToArray().GetEnumerator(); }

        public Vector3 lossyScale { get { return this.parent == null ? this.localScale : Vector3.Scale(this.parent.lossyScale, this.localScale); } }

        public Quaternion rotation
        {
            get { return this.parent == null ? this.localRotation : this.parent.rotation * this.localRotation; }
            set { this.localRotation = this.parent == null ? value : Quaternion.Inverse(this.parent.rotation) * value; }
        }

        public Vector3 localEulerAngles { get { return this.localRotation.eulerAngles; } set { this.localRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return this.rotation.eulerAngles; } set { this.rotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return this.parent == null ? this.localPosition : this.parent.TransformPoint(this.localPosition); }
            set { this.localPosition = this.parent == null ? value : this.parent.InverseTransformPoint(value); }
        }


        public Vector3 TransformPoint(Vector3 p) { return this.position + this.rotation * Vector3.Scale(this.lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = this.lossyScale;
            Vector3 local = Quaternion.Inverse(this.rotation) * (p - this.position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }


        public void Rotate(Vector3 euler) { this.localRotation = this.localRotation * Quaternion.Euler(euler); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            this.position = point + q * (this.position - point);
            this.rotation = q * this.rotation;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return this.enabledValue; }
            set
            {
                if (value == this.enabledValue)
                    return;
                this.enabledValue = value;
                Engine.OnEnabledChanged(this);
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(this.GetType(), methodName);
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.Routine == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.MethodName == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }
    }

    public class ScriptableObject : Object
    {
    }
}
