// Stand-in for the Unity engine: the engine's part of running a scene (messages and the frame loop,
// driven by the host), and its time, input, random numbers and log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static bool _running;

        /// <summary>
        /// Empties the world so that a new scene can be built; no message is sent until its first frame.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            _running = false;
        }

        /// <summary>
        /// Runs one frame; a mouse press at a point goes to the object whose collider holds it.
        /// </summary>
        public static void RunFrame(float deltaTime, bool keyDown, Vector2? mousePress)
        {
            _running = true;
            Time.deltaTime = deltaTime;
            Input.anyKeyDown = keyDown;
            SendEnableMessages();
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>())
                StartOnce(behaviour);

            if (mousePress is Vector2 point)
            {
                CircleCollider2D hit = Components<CircleCollider2D>().FirstOrDefault(collider => collider.isActiveAndEnabled && Vector2.Distance(collider.transform.position, point) <= collider.radius);
                if (hit != null)
                    foreach (MonoBehaviour behaviour in hit.gameObject.components.OfType<MonoBehaviour>().ToList())
                        behaviour.Send("OnMouseDown");
            }

            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>())
            {
                StartOnce(behaviour);
                if (behaviour.isActiveAndEnabled)
                    behaviour.Send("Update");
            }

            foreach (AudioSource source in Components<AudioSource>())
                source.Advance(deltaTime);
        }

        /// <summary>
        /// OnEnable to each behaviour that has become active and enabled, OnDisable to each that had
        /// OnEnable and no longer is.
        /// </summary>
        internal static void SendEnableMessages()
        {
            if (!_running)
                return;
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>())
            {
                if (behaviour.isActiveAndEnabled != behaviour.hadOnEnable)
                {
                    behaviour.hadOnEnable = !behaviour.hadOnEnable;
                    behaviour.Send(behaviour.hadOnEnable ? "OnEnable" : "OnDisable");
                }
            }
        }

        private static void StartOnce(MonoBehaviour behaviour)
        {
            if (behaviour.isActiveAndEnabled && !behaviour.started)
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
        }

        private static List<T> Components<T>() => objects.SelectMany(gameObject => gameObject.components.OfType<T>()).ToList();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static bool anyKeyDown { get; internal set; }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);

        /// <summary>
        /// The maximum is exclusive.
        /// </summary>
        public static int Range(int min, int max) => _random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
