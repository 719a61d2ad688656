// A plain stand-in for the Unity engine: input, the cursor, the animator and the GUI box.
using System.Collections.Generic;

namespace UnityEngine;

public static class Input
{
    // Set by the host; a button is down for one frame only.
    public static Vector3 mousePosition;
    public static bool[] buttonDown = new bool[3];
    public static Dictionary<string, float> axes = new Dictionary<string, float>();

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

    public static bool GetMouseButtonDown(int button) => buttonDown[button];
}

public enum CursorMode { Auto, ForceSoftware }

// A blank placeholder texture; only its name is known.
public class Texture2D : Object
{
}

public static class Cursor
{
    public static Texture2D texture;

    public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
}

public class Animator : Component
{
    public Dictionary<string, bool> bools = new Dictionary<string, bool>();
    public Dictionary<string, float> floats = new Dictionary<string, float>();
    // Nothing consumes a trigger here, so one set stays set.
    public HashSet<string> triggers = new HashSet<string>();

    public void SetBool(string name, bool value) => bools[name] = value;

    public void SetFloat(string name, float value) => floats[name] = value;

    public void SetTrigger(string name) => triggers.Add(name);
}

public class GUIStyle
{
}

public static class GUI
{
    public static Rect lastBox;

    public static void Box(Rect position, string text, GUIStyle style) => lastBox = position;
}
