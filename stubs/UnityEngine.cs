// Stand-in for the engine (UnityEngine): only what the mod calls, plus the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public readonly string name;

        public GameObject(string name)
        {
            this.name = name;
        }

        // The component's field initialisers run here.
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T { gameObject = this };
            Engine.Live.Add(component);
            return component;
        }

        public T GetComponent<T>() => Engine.Live.Where(c => c.gameObject == this).OfType<T>().FirstOrDefault();
    }

    public class MonoBehaviour
    {
        public GameObject gameObject { get; internal set; }
        public string name => gameObject.name;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// In this stub only the object itself is searched, unlike Unity, which also searches the
        /// parent objects up the hierarchy.
        /// </summary>
        public T GetComponentInParent<T>() => gameObject.GetComponent<T>();
    }

    public class Rigidbody
    {
        public RigidbodyConstraints constraints;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        /// <summary>
        /// In Unity these are 14 and 112, unions of per-axis flags.
        /// </summary>
        FreezePosition = 1,
        FreezeRotation = 2
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Engine
    {
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            // A copy, because an Update may add components.
            foreach (var component in Live.ToArray())
                component.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(component, null);
        }
    }
}
