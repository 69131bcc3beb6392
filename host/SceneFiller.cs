// Fills the serialized references a Unity scene would wire: a null serialized field of GameObject
// or Component type gets a blank child object (with that component), a null serialized array or
// list becomes empty, as Unity's serializer never leaves them null. Values a job needs are set
// explicitly by Scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class SceneFiller
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Fills every script under root (inactive ones included), and the blanks it adds.</summary>
        public static void Fill(GameObject root)
        {
            Queue<Component> todo = new Queue<Component>(root.GetComponentsInChildren<Component>(true));
            HashSet<Component> seen = new HashSet<Component>();
            // Blanks get blanks of their own only so deep: a script that refers to its own kind
            // would otherwise never end.
            for (int generation = 0; generation < 4 && todo.Count > 0; generation++)
            {
                Queue<Component> next = new Queue<Component>();
                while (todo.Count > 0)
                {
                    Component c = todo.Dequeue();
                    if (c == null || !seen.Add(c) || !(c is MonoBehaviour))
                    {
                        continue;
                    }
                    FillObject(c, c.gameObject, next, 0);
                }
                todo = next;
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), false) && !f.IsPublic)
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void FillObject(object target, GameObject owner, Queue<Component> todo, int depth)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!IsSerialized(f) || Holds.TryGetValue(t.Name + "." + f.Name, out Type kept) && kept == null)
                    {
                        continue;
                    }
                    object value = f.GetValue(target);
                    Type ft = f.FieldType;
                    if (value == null)
                    {
                        if (ft.IsArray)
                        {
                            f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                        }
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            f.SetValue(target, Activator.CreateInstance(ft));
                        }
                        else if (f.IsDefined(typeof(HideInInspector), false))
                        {
                            // A field the inspector hides is set by code, never wired in a scene.
                        }
                        else if (ft == typeof(GameObject))
                        {
                            GameObject go = Blank(owner, f.Name);
                            Type held;
                            if (Holds.TryGetValue(t.Name + "." + f.Name, out held))
                            {
                                todo.Enqueue(go.AddComponent(held));
                            }
                            f.SetValue(target, go);
                        }
                        else if (typeof(Component).IsAssignableFrom(ft) && (!ft.IsAbstract || ft == typeof(UITweener)))
                        {
                            GameObject child = Blank(owner, f.Name);
                            // A tweener field gets the plainest tween.
                            Component c = ft == typeof(Transform) ? child.transform : child.AddComponent(ft == typeof(UITweener) ? typeof(TweenPosition) : ft);
                            f.SetValue(target, c);
                            todo.Enqueue(c);
                        }
                        else if (depth < 3 && IsSerializableClass(ft))
                        {
                            object inner = Activator.CreateInstance(ft);
                            FillObject(inner, owner, todo, depth + 1);
                            f.SetValue(target, inner);
                        }
                    }
                    else if (depth < 3 && value is IList list && !(value is string))
                    {
                        Type et = ft.IsArray ? ft.GetElementType() : (ft.IsGenericType ? ft.GetGenericArguments()[0] : null);
                        if (et != null && (IsSerializableClass(et) || et.IsValueType && IsSerializableStruct(et)))
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                object element = list[i] ?? (et.IsValueType ? null : Activator.CreateInstance(et));
                                FillObject(element, owner, todo, depth + 1);
                                list[i] = element;
                            }
                        }
                    }
                    else if (depth < 3 && ft.IsValueType && IsSerializableStruct(ft))
                    {
                        FillObject(value, owner, todo, depth + 1);
                        f.SetValue(target, value);
                    }
                    else if (depth < 3 && IsSerializableClass(ft))
                    {
                        FillObject(value, owner, todo, depth + 1);
                    }
                }
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(t)
                && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null
                && t.Namespace == null && t != typeof(EventDelegate);
        }

        static bool IsSerializableStruct(Type t)
        {
            return t.IsSerializable && !t.IsPrimitive && !t.IsEnum && t.Namespace == null;
        }

        /// <summary>A blank object; a field named as a prefab gets one out of the scene.</summary>
        static GameObject Blank(GameObject owner, string name)
        {
            GameObject go = new GameObject(name.StartsWith("m_") ? name.Substring(2) : name);
            if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                EngineLoop.MakePrefab(go);
            }
            else
            {
                go.transform.SetParent(owner.transform);
            }
            return go;
        }

        /// <summary>Says which script the object of a GameObject field ("Class.field") holds; null leaves the field unset.</summary>
        public static void Hold(string field, Type script)
        {
            Holds[field] = script;
        }

        /// <summary>The script a GameObject field's object holds ("Class.field"), where the code looks it up there.</summary>
        static readonly Dictionary<string, Type> Holds = new Dictionary<string, Type>
        {
            { "HealthUIManager.m_healthBarPrefab", typeof(HealthBarUI) },
            { "HealthUIManager.m_hpFloaterPrefab", typeof(HPFloater) },
            { "GalaxyUIManager.m_solarListPrefab", typeof(GalaxySolarItem) },
            { "GalaxyUIManager.m_solarListRoot", typeof(UIGrid) },
            { "MultiUI.m_tabPrefab", typeof(MultiUITab) },
            { "MultiUITab.m_grid", typeof(UIGrid) },
            { "SolarSystemGenerator.labelPrefab", typeof(UILabel) },
            { "SolarSystemGenerator.m_motherbaseLabelPrefab", typeof(UILabel) },
            { "RandomizePlanet.nameLabelPrefab", typeof(UILabel) },
        };
    }
}
