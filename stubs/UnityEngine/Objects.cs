// A plain stand-in for the Unity engine, not the engine: objects, their components and messages,
// transforms and the animator's state machine, as the scripts use them. The host creates the
// objects, calls the messages and steps the animator.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        // Host side: the objects of the current level.
        public static readonly List<GameObject> all = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public static GameObject Find(string name)
        {
            return all.Find(o => o.name == name);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Calls the method, public or not, on each MonoBehaviour that has it.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public string name { get { return gameObject.name; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class MonoBehaviour : Component { }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
    }

    public class Transform : Component
    {
        Vector2 local;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }

        // World position and rotation follow the parent's; localScale does not pass to children.
        public Vector3 position
        {
            get { return parent == null ? local : parent.position + Turn(local, parent.eulerAngles.z); }
            set { local = parent == null ? value : Turn((Vector2)value - parent.position, -parent.eulerAngles.z); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : Quaternion.Euler(0, 0, parent.eulerAngles.z + localRotation.eulerAngles.z); }
            set { localRotation = parent == null ? value : Quaternion.Euler(0, 0, value.eulerAngles.z - parent.eulerAngles.z); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public void SetParent(Transform p)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent = p;
            position = worldPosition;
            rotation = worldRotation;
        }

        static Vector2 Turn(Vector2 v, float degrees)
        {
            float sin = Mathf.Sin(degrees / Mathf.Rad2Deg), cos = Mathf.Cos(degrees / Mathf.Rad2Deg);
            return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
        }
    }

    public class AnimationClip
    {
        public string name;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    // The state machine that the controller asset would hold, filled in by the host. Each state
    // plays the clip of its name.
    public class Animator : Component
    {
        class State
        {
            public string clip, next;
            public float length, turn;
        }

        readonly Dictionary<string, State> states = new Dictionary<string, State>();
        readonly List<string[]> transitions = new List<string[]>();
        readonly HashSet<string> triggers = new HashSet<string>();
        State current;
        float time;

        // Host side. The first state added plays first; length 0 loops, else next follows when the
        // clip ends; turn is the clip's turn about z in degrees per second.
        public void AddState(string clip, float length, float turn, string next)
        {
            states[clip] = new State { clip = clip, length = length, turn = turn, next = next };
            current = current ?? states[clip];
        }

        public void AddTransition(string from, string trigger, string to)
        {
            transitions.Add(new[] { from, trigger, to });
        }

        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = current.clip } } };
        }

        // Host side, after Update: plays the clip, then follows a set trigger or the clip's end.
        public void Update(float deltaTime)
        {
            float played = current.length > 0 ? Math.Min(deltaTime, current.length - time) : deltaTime;
            transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z + current.turn * played);
            time += deltaTime;
            string[] transition = transitions.Find(t => t[0] == current.clip && triggers.Contains(t[1]));
            if (transition != null)
            {
                triggers.Remove(transition[1]);
                Play(transition[2]);
            }
            else if (current.length > 0 && time >= current.length)
            {
                Play(current.next);
            }
        }

        void Play(string clip)
        {
            current = states[clip];
            time = 0;
        }
    }
}
