// Stand-in for the Unity engine: the frame loop, messages, Instantiate/Destroy and scene loading.
// Engine is not a Unity class: it is the host's handle on the stand-in (Build, Asset, Frame).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building;

        /// <summary>Active objects of the loaded scene (prefabs are assets, not in a scene).</summary>
        public static IEnumerable<GameObject> Scene => objects.Where(InScene).ToList();

        static bool InScene(GameObject g) => !g.isAsset && g.activeInHierarchy;

        /// <summary>
        /// Objects made inside build wake together when it returns, after the host has set their
        /// serialized fields, as a loaded scene does.
        /// </summary>
        public static void Build(Action build)
        {
            int from = objects.Count;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var g in objects.Skip(from).Where(InScene).ToList())
                WakeAll(g);
        }

        /// <summary>Marks a root as a prefab: it never runs and no scene query finds it.</summary>
        public static GameObject Asset(GameObject root)
        {
            root.asset = true;
            return root;
        }

        /// <summary>
        /// One frame: pending scene load, Starts, then (unless time is stopped) FixedUpdate and a
        /// physics step, then Update, then the frame's destroys.
        /// </summary>
        public static void Frame()
        {
            SceneManager.Apply();
            RunStarts();
            if (Time.timeScale > 0)
            {
                Physics.Refresh();
                Each("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            RunStarts();
            Each("Update");
            Input.EndFrame();
            foreach (var g in toDestroy.ToList())
                Remove(g);
            toDestroy.Clear();
        }

        static void RunStarts()
        {
            while (toStart.Any(Runs))
            {
                foreach (var b in toStart.Where(Runs).ToList())
                {
                    toStart.Remove(b);
                    Send(b, "Start");
                }
            }
        }

        static bool Runs(Behaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            var list = Scene.SelectMany(g => g.components.OfType<Behaviour>()).Where(b => !toStart.Contains(b)).ToList();
            foreach (var b in list)
                if (Runs(b))
                    Send(b, message);
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awake)
            {
                b.awake = true;
                Send(b, "Awake");
                toStart.Add(b);
            }
            if (b.enabled)
                Send(b, "OnEnable");
        }

        static void WakeAll(GameObject g)
        {
            foreach (var b in g.components.OfType<Behaviour>().ToList())
                Wake(b);
        }

        // SetActive: OnEnable (waking first) or OnDisable on the behaviours below that follow it.
        internal static void Activate(GameObject g, bool on)
        {
            foreach (var t in Below(g.transform))
            {
                if (on)
                    WakeAll(t.gameObject);
                else
                    foreach (var b in t.gameObject.components.OfType<Behaviour>().Where(b => b.awake && b.enabled).ToList())
                        Send(b, "OnDisable");
            }
        }

        static IEnumerable<Transform> Below(Transform t) =>
            t.children.Where(c => c.gameObject.activeSelf).SelectMany(Below).Prepend(t);

        /// <summary>
        /// Calls the named message on a behaviour when its type has it with fitting parameters; an
        /// exception inside is printed and the frame goes on.
        /// </summary>
        internal static void Send(Behaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var type = b.GetType(); m == null && type != typeof(Behaviour); type = type.BaseType)
                    m = type.GetMethod(message, flags);
                methods[key] = m;
            }
            var ps = m?.GetParameters();
            if (ps == null || ps.Length != args.Length || ps.Where((p, i) => !p.ParameterType.IsInstanceOfType(args[i])).Any())
                return;
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                var inner = e.InnerException;
                Console.WriteLine(inner.GetType().Name + ": " + inner.Message + " (" + b.GetType().Name + "." + message + ")");
            }
        }

        /// <summary>
        /// Clones the hierarchy with its components; fields that point inside the original are
        /// pointed into the clone. The clone wakes at once.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>())
                for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped))
                            f.SetValue(c, mapped);
            if (copy.activeInHierarchy && !building)
                Activate(copy, true);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            var t = copy.transform;
            map[original] = copy;
            map[original.transform] = t;
            if (parent != null)
                t.SetParent(parent);
            t.localPosition = original.transform.localPosition;
            t.localRotation = original.transform.localRotation;
            t.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => c != original.transform))
            {
                var cc = (Component)c.Copy();
                cc.gameObject = copy;
                if (cc is Behaviour b)
                    b.awake = false;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in original.transform.children)
                CloneTree(child.gameObject, t, map);
            return copy;
        }

        // Destroys an object with its children: OnDisable where it ran, OnDestroy, then it equals null.
        internal static void Remove(GameObject g)
        {
            if (g.destroyed) return;
            if (g.activeInHierarchy && !g.isAsset)
                Activate(g, false);
            foreach (var t in g.transform.Hierarchy().ToList())
            {
                t.gameObject.destroyed = true;
                foreach (var c in t.gameObject.components)
                {
                    if (c is Behaviour b && b.awake)
                        Send(b, "OnDestroy");
                    c.destroyed = true;
                }
                objects.Remove(t.gameObject);
            }
            toStart.RemoveAll(b => b.destroyed);
            g.transform.SetParent(null);
        }
    }
}
