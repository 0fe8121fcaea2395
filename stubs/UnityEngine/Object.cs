// Stand-in for the game engine (UnityEngine), written from what src/, stubs/ and example/ call: objects,
// game objects, components, behaviours and transforms. No rendering; Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Game objects keep their components in a list whose first entry is the Transform, and
    /// Engine.objects lists what is in the scene. Instantiate copies a tree through a map from
    /// originals to copies and then points references inside the copy at the copies. Only game
    /// objects can be copied or destroyed here: a component passed to Instantiate or Destroy throws
    /// an InvalidCastException, whereas Unity copies or removes the component.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// Copies a game object with its children and components; references inside the copy point into
        /// the copy. The copy joins the scene.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = ((GameObject)original).Copy(map);
            foreach (var component in map.Values.OfType<Component>())
                component.Remap(map);
            copy.name += "(Clone)";
            Engine.Enter(copy);
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = (GameObject)Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.doomed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        public int layer;
        public string tag;
        internal bool activeSelf = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();

        public bool active
        {
            get { return activeSelf; }
            set { activeSelf = value; }
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActiveRecursively(bool state)
        {
            activeSelf = state;
            transform.children.ForEach(c => c.gameObject.SetActiveRecursively(state));
        }

        public T GetComponent<T>() where T : Component => (T)components.FirstOrDefault(c => c is T);

        /// <summary>
        /// Awake runs at once when the object is in the scene.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            // Awake runs here even on an inactive object in the scene; Unity holds it back until
            // the object becomes active.
            if (Engine.objects.Contains(this))
                Engine.Call(component, "Awake");
            return component;
        }

        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Send(methodName, false, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Send(methodName, true, value, options);
        }

        /// <summary>
        /// Calls the method on each behaviour that has it: with a value, the one-parameter method; without,
        /// the parameterless one, or where no behaviour has one, a one-parameter one given null.
        /// </summary>
        void Send(string methodName, bool hasValue, object value, SendMessageOptions options)
        {
            var behaviours = components.OfType<MonoBehaviour>().ToList();
            MethodInfo Find(MonoBehaviour b, int count) => b.GetType().GetMethods(Engine.Flags).FirstOrDefault(m => m.Name == methodName
                && m.GetParameters().Length == count && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
            int parameters = hasValue || !behaviours.Exists(b => Find(b, 0) != null) ? 1 : 0;
            var receivers = behaviours.Select(b => (behaviour: b, method: Find(b, parameters))).Where(r => r.method != null).ToList();
            foreach (var (behaviour, method) in receivers)
                method.Invoke(behaviour, parameters == 0 ? null : new[] { value });
            if (receivers.Count == 0 && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
        }

        internal GameObject Copy(Dictionary<Object, Object> map)
        {
            var copy = (GameObject)Clone();
            map[this] = copy;
            copy.components = components.ConvertAll(c => (Component)(map[c] = c.Clone()));
            transform.children.ForEach(c => c.gameObject.Copy(map));
            return copy;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Animation animation => gameObject.animation;
        public Camera camera => gameObject.camera;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, options);
        }

        /// <summary>
        /// Points a copied component's references, and its lists of them, at the copies in the map.
        /// </summary>
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (var type = GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(Engine.Flags | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(this);
                    if (value is Object o && map.TryGetValue(o, out var copy))
                        field.SetValue(this, copy);
                    else if (value is List<AnimationState> states)
                        field.SetValue(this, states.ConvertAll(s => s with { }));
                    else if (value is IList list && field.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(field.FieldType.GetGenericArguments()[0]))
                    {
                        var copies = (IList)Activator.CreateInstance(field.FieldType);
                        foreach (var item in list)
                            copies.Add(item is Object x && map.TryGetValue(x, out var y) ? y : item);
                        field.SetValue(this, copies);
                    }
                }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;

        /// <summary>
        /// Moves animation or audio time on by a frame.
        /// </summary>
        internal virtual void Advance(float deltaTime)
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }

        /// <summary>
        /// Runs the first step now, then one a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Engine.coroutines.Add(routine);
        }
    }

    public class Transform : Component
    {
        Transform mParent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting it keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get { return mParent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                mParent?.children.Remove(this);
                mParent = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            // Parent scale is left out of world positions here, while Unity scales the local
            // position by the parents' scale.
            get { return mParent == null ? localPosition : mParent.position + mParent.rotation * localPosition; }
            set { localPosition = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * (value - mParent.position); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Transform FindChild(string name) => children.Find(c => c.name == name);

        /// <summary>
        /// The angle is in radians.
        /// </summary>
        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            localRotation *= Quaternion.AngleAxis(angle * 180 / MathF.PI, axis);
        }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
