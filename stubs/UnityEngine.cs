// Stand-in for the Unity engine, which these machines lack: only the members that the mod, the
// game components and the example call. The engine's part that they rely on is real here: objects
// form a hierarchy, components are found on their object, and life-cycle messages are delivered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    public string name;

    public static void Destroy(Object obj) {
      // A destroyed object leaves its parent, so Find no longer reaches it.
      if(obj is GameObject gameObject) {
        gameObject.transform.SetParent(null);
      }
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>() where T : Component {
      return gameObject.GetComponent<T>();
    }

    // Calls the named method, public or not, if this component defines it, as the engine does.
    internal void Deliver(string methodName) {
      MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
      method?.Invoke(this, null);
    }
  }

  public class Behaviour : Component {
    private bool isEnabled = true;

    public bool enabled {
      get { return isEnabled; }
      set {
        if(value != isEnabled) {
          isEnabled = value;
          Deliver(value ? "OnEnable" : "OnDisable");
        }
      }
    }
  }

  public class MonoBehaviour : Behaviour {}

  public class GameObject : Object {
    private readonly List<Component> components = new List<Component>();

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public GameObject() : this("New Game Object") {}

    public GameObject(string name) {
      this.name = name;
      transform = new Transform();
      Attach(transform);
    }

    public void SetActive(bool value) {
      activeSelf = value;
    }

    internal void Attach(Component component) {
      component.gameObject = this;
      components.Add(component);
    }

    public T AddComponent<T>() where T : Component, new() {
      T component = new T();
      Attach(component);
      component.Deliver("Awake");
      return component;
    }

    public T GetComponent<T>() where T : Component {
      return (T) components.Find(component => component is T);
    }

    // Delivers a message such as Start or Update to every component of this object.
    public void SendMessage(string methodName) {
      foreach(Component component in components.ToArray()) {
        component.Deliver(methodName);
      }
    }
  }

  public class Transform : Component, IEnumerable {
    private readonly List<Transform> children = new List<Transform>();
    private Transform parentTransform;

    public Vector3 position;

    public Transform parent {
      get { return parentTransform; }
      set { SetParent(value); }
    }

    public void SetParent(Transform newParent) {
      parentTransform?.children.Remove(this);
      parentTransform = newParent;
      newParent?.children.Add(this);
    }

    // Walks the children by name along a path such as "a/b/c"; null when a name is missing.
    public Transform Find(string path) {
      Transform current = this;
      foreach(string childName in path.Split('/')) {
        current = current.children.Find(child => child.gameObject.name == childName);
        if(current == null) {
          return null;
        }
      }
      return current;
    }

    public void Translate(float x, float y, float z) {
      position = new Vector3(position.x + x, position.y + y, position.z + z);
    }

    public IEnumerator GetEnumerator() {
      return children.ToArray().GetEnumerator();
    }
  }

  public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public override string ToString() {
      return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }
  }

  public struct Vector2 {
    public float x, y;

    public Vector2(float x, float y) {
      this.x = x;
      this.y = y;
    }
  }

  public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }
  }

  public class Font : Object {}

  public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter, MiddleRight }

  public enum VerticalWrapMode { Truncate, Overflow }

  public enum KeyCode { F2, F3, F4, F5, F6, F7, F10 }

  public static class Input {
    // The host's part: the keys that went down this frame.
    public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

    public static bool GetKeyDown(KeyCode key) {
      return keysDown.Contains(key);
    }
  }

  public static class Debug {
    // The game's log; standard error, so that it stays apart from what the screen shows.
    public static void Log(object message) {
      Console.Error.WriteLine(message);
    }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class SerializeField : Attribute {}
}
