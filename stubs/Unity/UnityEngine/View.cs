// Stand-in for Unity's prefab assets: builds one from a view file under Resources/Prefabs (Unity cannot be had here).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class View
    {
        internal static GameObject Build(string name, string json)
        {
            World.buildingAsset++;
            try
            {
                GameObject go = new GameObject(name);
                go.isAsset = true;
                if (json != null)
                {
                    using JsonDocument doc = JsonDocument.Parse(json);
                    Apply(go, doc.RootElement);
                }
                return go;
            }
            finally
            {
                World.buildingAsset--;
            }
        }

        private static void Apply(GameObject go, JsonElement view)
        {
            if (view.TryGetProperty("tag", out JsonElement tag))
            {
                go.tag = tag.GetString();
            }
            if (view.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonProperty child in children.EnumerateObject())
                {
                    Apply(go.transformComponent.FindChild(child.Name, true).go, child.Value);
                }
            }
            Dictionary<string, string> fields = new Dictionary<string, string>();
            if (view.TryGetProperty("fields", out JsonElement fieldsElement))
            {
                foreach (JsonProperty f in fieldsElement.EnumerateObject())
                {
                    fields[f.Name] = f.Value.GetString();
                }
            }
            if (view.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement typeName in components.EnumerateArray())
                {
                    World.AddComponent(go, ResolveType(typeName.GetString()), fields.Keys);
                }
            }
            foreach (KeyValuePair<string, string> f in fields)
            {
                foreach (Component c in go.components.ToArray())
                {
                    FieldInfo field = c.GetType().GetField(f.Key, BindingFlags.Instance | BindingFlags.Public);
                    if (field != null)
                    {
                        field.SetValue(c, Target(go, f.Value, field.FieldType));
                    }
                }
            }
            if (view.TryGetProperty("onClick", out JsonElement onClick))
            {
                foreach (JsonProperty click in onClick.EnumerateObject())
                {
                    string method = click.Value.GetString();
                    MonoBehaviour target = null;
                    foreach (Component c in go.components)
                    {
                        if (c is MonoBehaviour b && World.FindMethod(b.GetType(), method) != null)
                        {
                            target = b;
                            break;
                        }
                    }
                    if (target == null)
                    {
                        throw new InvalidOperationException("view " + go.name + ": no script with " + method);
                    }
                    UIButton button = (UIButton)go.transformComponent.Find(click.Name).go.GetComponent(typeof(UIButton));
                    EventDelegate.Add(button.onClick, new EventDelegate(target, method));
                }
            }
            if (view.TryGetProperty("active", out JsonElement active))
            {
                go.active = active.GetBoolean();
            }
        }

        private static object Target(GameObject go, string path, Type fieldType)
        {
            GameObject found = path.StartsWith("@")
                ? (GameObject)Resources.Load(path.Substring(1))
                : go.transformComponent.Find(path).go;
            if (fieldType == typeof(GameObject))
            {
                return found;
            }
            if (fieldType == typeof(Transform))
            {
                return found.transformComponent;
            }
            return found.GetComponent(fieldType);
        }

        private static Type ResolveType(string name)
        {
            Type type = Player.game?.GetType(name);
            if (type != null)
            {
                return type;
            }
            foreach (string prefix in new[] { "", "UnityEngine.", "TMPro." })
            {
                type = typeof(Object).Assembly.GetType(prefix + name);
                if (type != null)
                {
                    return type;
                }
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = a.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            throw new InvalidOperationException("view component type not found: " + name);
        }
    }
}
