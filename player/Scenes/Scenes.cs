// The build list and the helpers that build scenes in code: objects, UI elements, and blank
// placeholders (named after the field) for the art fields that a scene leaves unset.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("0_main", MainMenu);
        Engine.RegisterScene("0_levels", LevelSelect);
        Engine.RegisterScene("0_levelPreview", LevelPreview);
        Engine.RegisterScene("0_achievements", Achievements);
        Engine.RegisterScene("0_help", Help);
        for (int i = 1; i <= 20; i++)
        {
            Engine.RegisterScene("1." + i, Level);
        }
    }

    public static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static Text Text(string name, GameObject parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A button with its image and label; a click runs the handler, as the scene binds it.</summary>
    public static Button Button(string name, GameObject parent, string label = null, UnityAction handler = null)
    {
        Button b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        if (handler != null)
        {
            b.onClick.AddListener(handler);
        }
        if (label != null)
        {
            Text(name + "Text", b.gameObject, label);
        }
        return b;
    }

    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Gives every unset public object field of a script a blank placeholder named after the field:
    /// an object, or an object holding a component of the field's type, or a blank asset.
    /// </summary>
    public static T Fill<T>(T script, GameObject placeholderParent = null) where T : Component
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || (UnityEngine.Object)f.GetValue(script) != null)
            {
                continue;
            }
            GameObject parent = placeholderParent ?? script.gameObject;
            object value;
            if (f.FieldType == typeof(GameObject))
            {
                value = Obj(f.Name, parent);
            }
            else if (f.FieldType == typeof(Transform))
            {
                value = Obj(f.Name, parent).transform;
            }
            else if (typeof(Component).IsAssignableFrom(f.FieldType))
            {
                value = Obj(f.Name, parent).AddComponent(f.FieldType);
            }
            else
            {
                UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(f.FieldType);
                asset.name = f.Name;
                value = asset;
            }
            f.SetValue(script, value);
        }
        return script;
    }

    /// <summary>A trigger BoxCollider of that size on the object.</summary>
    public static void Trigger(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
    }

    /// <summary>An AudioSource holding a blank clip of that length.</summary>
    public static AudioSource Audio(GameObject go, string clipName, float length = 0.1f)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = Clip(clipName, length);
        return source;
    }

    public static AudioClip Clip(string name, float length = 0.1f)
    {
        return new AudioClip(name, length);
    }
}
