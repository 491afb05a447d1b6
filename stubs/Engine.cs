// A plain stand-in for the Unity engine's running part, not Unity itself: the scene, frames with
// their messages and trigger contacts, input, resources, scene loading and quitting.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // The running scene; prefabs are not in it.
        public static List<GameObject> objects = new List<GameObject>();
        public static KeyCode[] keys = new KeyCode[0];
        public static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();

        /// <summary>
        /// Runs one frame with these keys pressed: pending Awake and Start calls, trigger contacts,
        /// Update, then a scene load asked for during the frame.
        /// </summary>
        public static void Frame(params KeyCode[] pressed)
        {
            keys = pressed;
            List<MonoBehaviour> waiting;
            while ((waiting = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in waiting.Where(b => !b.awoken))
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
                foreach (MonoBehaviour behaviour in waiting)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            Contacts();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.enabled))
            {
                Send(behaviour, "Update");
            }
            keys = new KeyCode[0];
            SceneManager.LoadPending();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        // An object with a Collider2D covers the unit square centred on its position; a pair that
        // begins to overlap gets OnTriggerEnter2D on both sides.
        static void Contacts()
        {
            List<GameObject> bodies = objects.Where(o => o.GetComponent<Collider2D>() != null).ToList();
            HashSet<(GameObject, GameObject)> now = new HashSet<(GameObject, GameObject)>();
            for (int i = 0; i < bodies.Count; i++)
            {
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    Vector3 a = bodies[i].transform.position;
                    Vector3 b = bodies[j].transform.position;
                    if (Math.Abs(a.x - b.x) < 1 && Math.Abs(a.y - b.y) < 1)
                    {
                        now.Add((bodies[i], bodies[j]));
                        if (!touching.Contains((bodies[i], bodies[j])))
                        {
                            Enter(bodies[i], bodies[j]);
                            Enter(bodies[j], bodies[i]);
                        }
                    }
                }
            }
            touching = now;
        }

        static void Enter(GameObject self, GameObject other)
        {
            foreach (MonoBehaviour behaviour in self.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, "OnTriggerEnter2D", other.GetComponent<Collider2D>());
            }
        }

        // Messages are found by name, private ones too; what one throws is written to standard
        // error and the frame goes on.
        static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keys.Contains(key);
        }
    }

    public static class Resources
    {
        public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // Registers an asset: it leaves the running scene with its children.
        public static void Add(string name, GameObject prefab)
        {
            Engine.objects.RemoveAll(o => Under(o.transform, prefab.transform));
            prefabs[name] = prefab;
        }

        static bool Under(Transform part, Transform root)
        {
            return part == root || part.parent != null && Under(part.parent, root);
        }

        public static T Load<T>(string path) where T : Object
        {
            return prefabs.TryGetValue(path, out GameObject prefab) ? prefab as T : null;
        }
    }

    public static class Application
    {
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Scene builders by build index, registered by the host.
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static int pending = -1;

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }

        // Drops the running scene and builds the pending one; a frame ends with this.
        public static void LoadPending()
        {
            if (pending < 0)
            {
                return;
            }
            Engine.objects.Clear();
            Engine.touching.Clear();
            int index = pending;
            pending = -1;
            scenes[index]();
        }
    }
}
