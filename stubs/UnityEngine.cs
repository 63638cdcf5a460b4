// Stand-in for the Unity engine: only the members the ButterStabs module uses, and SendMessage,
// with which a host runs each component's Update for a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public struct Vector3
    {
        public float x, y, z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3 { x = a.x + b.x, y = a.y + b.y, z = a.z + b.z };
        public static Vector3 operator *(Vector3 a, float d) => new Vector3 { x = a.x * d, y = a.y * d, z = a.z * d };
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public class Transform
    {
        /// <summary>
        /// These are two separate fields here, unlike Unity, where both follow the rotation and
        /// setting one turns the other.
        /// </summary>
        public Vector3 right = new Vector3 { x = 1 };
        public Vector3 forward = new Vector3 { z = 1 };
    }

    public class Rigidbody
    {
        public Vector3 velocity;

        /// <summary>
        /// Adds the force straight to velocity, unlike Unity's default mode, which scales it by
        /// mass and time step.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force;
    }

    public class GameObject
    {
        public Transform transform = new Transform();
        List<MonoBehaviour> components = new List<MonoBehaviour>();

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            component.GetType().GetMethod("Awake")?.Invoke(component, null);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour component in components)
                component.GetType().GetMethod(methodName)?.Invoke(component, null);
        }
    }

    public class MonoBehaviour
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }
}
