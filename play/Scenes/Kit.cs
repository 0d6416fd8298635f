using System.Reflection;
using UnityEngine;

/// <summary>
/// What the scene builders share: objects, wiring of public and serialized fields, placeholder
/// assets and the project's layers.
/// </summary>
public static class Kit
{
    public const int Enemy = 8;
    public const int NoRaycast = 9;
    public const int Checkpoint = 10;
    public const int PlatformMoving = 11;
    public const int Damage = 12;
    public const int Water = 4;

    /// <summary>
    /// Registers the layer names the scripts ask for (Water is Unity's own layer 4).
    /// </summary>
    public static void RegisterLayers()
    {
        EngineHost.RegisterLayer(Enemy, "Enemy");
        EngineHost.RegisterLayer(NoRaycast, "NoRaycast");
        EngineHost.RegisterLayer(Checkpoint, "Checkpoint");
        EngineHost.RegisterLayer(PlatformMoving, "PlatformMoving");
        EngineHost.RegisterLayer(Damage, "Damage");
    }

    /// <summary>
    /// A new object named name, under parent when given, at the local position (x, y).
    /// </summary>
    public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// Sets a field, public or private, as the Inspector would.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        FieldInfo info = null;
        for (System.Type type = target.GetType(); type != null && info == null; type = type.BaseType)
        {
            info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        }
        if (info == null)
        {
            throw new System.ArgumentException(target.GetType().Name + " has no field " + field);
        }
        info.SetValue(target, value);
    }

    /// <summary>
    /// A box collider of size (w, h) at offset (ox, oy).
    /// </summary>
    public static BoxCollider2D Box(GameObject go, float w, float h, float ox, float oy, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.offset = new Vector2(ox, oy);
        box.isTrigger = trigger;
        return box;
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite(name);
    }

    public static Font Font(string name)
    {
        return new Font(name);
    }

    public static Material Material(string name)
    {
        return new Material(name);
    }
}
