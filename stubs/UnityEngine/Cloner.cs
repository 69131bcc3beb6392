// Stand-in for the Unity engine: the copying behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>Marks engine bookkeeping fields that Instantiate does not copy.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class NotCopiedAttribute : Attribute
	{
	}

	/// <summary>
	/// Copies a GameObject tree. Each component of the copy is a new instance (its constructor and
	/// field initializers run), then every field is copied from the original: values and strings as
	/// they are; engine objects re-pointed to their copies when they belong to the copied tree and kept
	/// otherwise; arrays, List&lt;T&gt; and [Serializable] classes copied element by element with the same
	/// rules. Other references (dictionaries, sets, delegates, ...) keep the new instance's value, as Unity
	/// does not serialize them.
	/// </summary>
	internal static class Cloner
	{
		/// <summary>
		/// Past this depth, a value is shared with the original rather than copied, whereas Unity
		/// does not serialize nested classes past a depth of ten.
		/// </summary>
		private const int MaxDepth = 10;
		private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject l_source = original as GameObject;
			if (l_source == null && original is Component)
			{
				l_source = ((Component)original).gameObject;
			}
			Dictionary<Object, Object> l_map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (l_source == null)
			{
				Object l_copy = CreateBlank(original.GetType());
				CopyInto(original, l_copy, original.GetType(), l_map, 0);
				l_copy.name = original.name + "(Clone)";
				return l_copy;
			}
			List<KeyValuePair<Component, Component>> l_components = new List<KeyValuePair<Component, Component>>();
			GameObject l_root = CloneTree(l_source, null, l_map, l_components);
			foreach (KeyValuePair<Component, Component> l_pair in l_components)
			{
				CopyInto(l_pair.Key, l_pair.Value, l_pair.Key.GetType(), l_map, 0);
			}
			foreach (KeyValuePair<Component, Component> l_pair in l_components)
			{
				l_pair.Value.OnCloned();
				EngineLoop.Register(l_pair.Value);
			}
			l_root.name = l_source.name + "(Clone)";
			l_root.transform.localPosition = position.HasValue ? position.Value : l_source.transform.position;
			l_root.transform.localRotation = rotation.HasValue ? rotation.Value : l_source.transform.rotation;
			EngineLoop.RefreshActivation(l_root);
			return l_map[original];
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> components)
		{
			GameObject l_copy = new GameObject(source.name, true);
			l_copy.tag = source.tag;
			l_copy.layer = source.layer;
			l_copy.hideFlags = source.hideFlags;
			l_copy.m_activeSelf = source.m_activeSelf;
			map[source] = l_copy;
			foreach (Component l_component in source.m_components)
			{
				if (l_component.m_destroyed)
				{
					continue;
				}
				Component l_componentCopy = (Component)CreateBlank(l_component.GetType());
				l_componentCopy.m_gameObject = l_copy;
				l_copy.m_components.Add(l_componentCopy);
				if (l_componentCopy is Transform)
				{
					l_copy.m_transform = (Transform)l_componentCopy;
				}
				map[l_component] = l_componentCopy;
				components.Add(new KeyValuePair<Component, Component>(l_component, l_componentCopy));
			}
			l_copy.m_transform.SetParentRaw(parent);
			EngineLoop.s_gameObjects.Add(l_copy);
			foreach (Transform l_child in source.transform.m_children)
			{
				if (!l_child.m_gameObject.m_destroyed)
				{
					CloneTree(l_child.m_gameObject, l_copy.m_transform, map, components);
				}
			}
			return l_copy;
		}

		private static Object CreateBlank(Type type)
		{
			ConstructorInfo l_constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (l_constructor != null)
			{
				return (Object)l_constructor.Invoke(null);
			}
			Object l_blank = (Object)RuntimeHelpers.GetUninitializedObject(type);
			l_blank.NewInstanceID();
			return l_blank;
		}

		/// <summary>Copies the fields of source into target by the rules above.</summary>
		private static void CopyInto(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo l_field in GetFields(type))
			{
				object l_value = l_field.GetValue(source);
				bool l_keep;
				object l_copy = CopyValue(l_value, map, depth, out l_keep);
				if (!l_keep)
				{
					l_field.SetValue(target, l_copy);
				}
			}
		}

		/// <summary>The copy of a value; keep is true when the target keeps its own value instead.</summary>
		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth, out bool keep)
		{
			keep = false;
			if (value == null)
			{
				return null;
			}
			Type l_type = value.GetType();
			if (l_type.IsPrimitive || l_type.IsEnum || value is string)
			{
				return value;
			}
			if (value is Object)
			{
				Object l_mapped;
				return map.TryGetValue((Object)value, out l_mapped) ? l_mapped : value;
			}
			if (depth >= MaxDepth)
			{
				return value;
			}
			if (l_type.IsValueType)
			{
				if (l_type.Assembly != typeof(Object).Assembly && l_type.Assembly != typeof(object).Assembly)
				{
					// value is already a boxed copy; re-point what it holds.
					CopyInto(value, value, l_type, map, depth + 1);
				}
				return value;
			}
			Array l_array = value as Array;
			if (l_array != null)
			{
				Array l_arrayCopy = (Array)l_array.Clone();
				if (l_array.Rank == 1 && !l_type.GetElementType().IsPrimitive)
				{
					for (int i = 0; i < l_array.Length; ++i)
					{
						bool l_keepElement;
						object l_element = CopyValue(l_array.GetValue(i), map, depth + 1, out l_keepElement);
						if (!l_keepElement)
						{
							l_arrayCopy.SetValue(l_element, i);
						}
					}
				}
				return l_arrayCopy;
			}
			if (l_type.IsGenericType && l_type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l_list = (IList)value;
				IList l_listCopy = (IList)Activator.CreateInstance(l_type, l_list.Count);
				foreach (object l_item in l_list)
				{
					bool l_keepElement;
					object l_element = CopyValue(l_item, map, depth + 1, out l_keepElement);
					l_listCopy.Add(l_keepElement ? l_item : l_element);
				}
				return l_listCopy;
			}
			if (l_type.IsDefined(typeof(SerializableAttribute), false) && l_type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(l_type))
			{
				object l_instance;
				ConstructorInfo l_constructor = l_type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				l_instance = l_constructor != null ? l_constructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(l_type);
				CopyInto(value, l_instance, l_type, map, depth + 1);
				return l_instance;
			}
			keep = true;
			return null;
		}

		private static FieldInfo[] GetFields(Type type)
		{
			FieldInfo[] l_fields;
			if (s_fields.TryGetValue(type, out l_fields))
			{
				return l_fields;
			}
			List<FieldInfo> l_list = new List<FieldInfo>();
			for (Type l_t = type; l_t != null && l_t != typeof(object); l_t = l_t.BaseType)
			{
				// Every instance field is copied here, including private fields without
				// SerializeField and fields marked NonSerialized, unlike Unity, whose Instantiate
				// copies only serialized fields and leaves the others at the values the new
				// instance starts with.
				foreach (FieldInfo l_field in l_t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!l_field.IsDefined(typeof(NotCopiedAttribute), false))
					{
						l_list.Add(l_field);
					}
				}
			}
			l_fields = l_list.ToArray();
			s_fields[type] = l_fields;
			return l_fields;
		}
	}
}
