// A plain stand-in for the Unity engine: objects, components, behaviours and the frame that runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public string name;

    // Copies the prefab with its components and their field values into the scene.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = new GameObject(original.name) { tag = original.tag };
        foreach (Component c in original.components.Skip(1)){
            copy.Add((Component)c.MemberwiseClone());
        }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    // Takes effect at the end of the frame.
    public static void Destroy(GameObject obj)
    {
        Engine.doomed.Add(obj);
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf = true;
    public Transform transform;
    internal List<Component> components = new List<Component>();

    // A prefab stands outside the scene; any other new object joins the active scene.
    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        if (!prefab){
            Engine.objects.Add(this);
        }
    }

    public T AddComponent<T>() where T : Component, new()
    {
        return Add(new T());
    }

    internal T Add<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public bool CompareTag(string tag) => this.tag == tag;

    public void SetActive(bool value) => activeSelf = value;

    public static GameObject FindWithTag(string tag)
    {
        return Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;

    // Moves along the object's own axes.
    public void Translate(Vector3 translation) => position += rotation * translation;

    public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

    // Calls a message such as Update by its name, when the behaviour has it.
    internal void Send(string message, params object[] args)
    {
        MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
    }
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public static class Time
{
    public static float deltaTime;
    public static float time;
}

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
}

public static class Application
{
    public static bool quitting;

    public static void Quit() => quitting = true;
}

/// <summary>
/// What the player does each frame: Start, collisions, Update, coroutines, OnGUI, then Destroy and
/// a scene load. The host calls Frame.
/// </summary>
public static class Engine
{
    public static List<GameObject> objects = new List<GameObject>();
    internal static List<GameObject> doomed = new List<GameObject>();
    static List<(MonoBehaviour owner, IEnumerator routine, float wake)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => !b.started)){
            b.started = true;
            b.Send("Start");
        }
        Collide();
        Live<MonoBehaviour>().ForEach(b => b.Send("Update"));
        foreach (var r in routines.Where(r => r.wake <= Time.time).ToList()){
            routines.Remove(r);
            Resume(r.owner, r.routine);
        }
        Live<MonoBehaviour>().ForEach(b => b.Send("OnGUI"));
        objects.RemoveAll(doomed.Contains);
        routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
        doomed.Clear();
        Input.buttonDown = new bool[3];
        Load();
    }

    // Loads the scene that was asked for, if any: every object goes and the host fills the new scene.
    public static void Load()
    {
        if (SceneManager.pending == null){
            return;
        }
        objects.Clear();
        routines.Clear();
        touching.Clear();
        SceneManager.active = new Scene { name = SceneManager.pending, buildIndex = Array.IndexOf(SceneManager.buildScenes, SceneManager.pending) };
        SceneManager.pending = null;
        SceneManager.fill(SceneManager.active.name);
    }

    // The components of type T on the active objects of the scene.
    public static List<T> Live<T>() where T : Component
    {
        return objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();
    }

    // Runs a coroutine to its next yield; WaitForSeconds counts game time.
    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext()){
            float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
            routines.Add((owner, routine, Time.time + wait));
        }
    }

    // Colliders that begin to touch, one of them with a Rigidbody, tell the behaviours of both.
    static void Collide()
    {
        List<Collider> all = Live<Collider>();
        HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < all.Count; i++){
            for (int j = i + 1; j < all.Count; j++){
                Collider a = all[i], b = all[j];
                if (!a.Touches(b) || (a.gameObject.GetComponent<Rigidbody>() == null && b.gameObject.GetComponent<Rigidbody>() == null)){
                    continue;
                }
                now.Add((a, b));
                if (!touching.Contains((a, b))){
                    Tell(a.gameObject, b.gameObject);
                    Tell(b.gameObject, a.gameObject);
                }
            }
        }
        touching = now;
    }

    static void Tell(GameObject to, GameObject other)
    {
        to.components.OfType<MonoBehaviour>().ToList().ForEach(m => m.Send("OnCollisionEnter", new Collision { gameObject = other }));
    }
}
