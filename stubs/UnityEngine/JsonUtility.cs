// Stand-in for the Unity engine: JsonUtility, JSON in and out of objects by Unity's serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Reads and writes the fields Unity serializes: public fields and [SerializeField] private fields (not
	/// static, readonly or [NonSerialized]) of primitive, enum (as its number), string, engine struct,
	/// [Serializable] class or struct, array and List&lt;T&gt; types. Engine object references are written as
	/// {"instanceID": n} and left unchanged when read. Fields the JSON lacks keep their values.
	/// </summary>
	public static class JsonUtility
	{
		private const int MaxDepth = 10;
		private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>Fills objectToOverwrite (a MonoBehaviour, ScriptableObject or plain object) from the JSON.</summary>
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (objectToOverwrite == null)
			{
				throw new ArgumentNullException("objectToOverwrite");
			}
			// Malformed text makes JsonDocument.Parse throw a JsonException here, where Unity
			// reports a JSON parse error as an ArgumentException. Only a root that is not an
			// object gets the ArgumentException thrown in ReadInto.
			using (JsonDocument l_document = JsonDocument.Parse(json))
			{
				ReadInto(l_document.RootElement, objectToOverwrite, objectToOverwrite.GetType(), 0);
			}
		}

		/// <summary>
		/// Unity's JsonUtility also has a one-argument ToJson and FromJson calls that build a new
		/// object. This stub provides neither, so text can only be read by overwriting an existing
		/// object.
		/// </summary>
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return "";
			}
			using (MemoryStream l_stream = new MemoryStream())
			{
				using (Utf8JsonWriter l_writer = new Utf8JsonWriter(l_stream, new JsonWriterOptions { Indented = prettyPrint }))
				{
					WriteObject(l_writer, obj, obj.GetType(), 0);
				}
				return Encoding.UTF8.GetString(l_stream.ToArray());
			}
		}

		#region Rules
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] l_fields;
			if (s_fields.TryGetValue(type, out l_fields))
			{
				return l_fields;
			}
			List<Type> l_chain = new List<Type>();
			for (Type l_t = type; l_t != null && l_t != typeof(object) && l_t.Assembly != typeof(Object).Assembly; l_t = l_t.BaseType)
			{
				l_chain.Insert(0, l_t);
			}
			if (type.Assembly == typeof(Object).Assembly && type.IsValueType)
			{
				l_chain.Add(type);
			}
			List<FieldInfo> l_list = new List<FieldInfo>();
			foreach (Type l_t in l_chain)
			{
				foreach (FieldInfo l_field in l_t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					bool l_marked = l_field.IsPublic || l_field.IsDefined(typeof(SerializeField), false);
					if (l_marked && !l_field.IsInitOnly && !l_field.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(l_field.FieldType, true))
					{
						l_list.Add(l_field);
					}
				}
			}
			l_fields = l_list.ToArray();
			s_fields[type] = l_fields;
			return l_fields;
		}

		private static bool IsSerializable(Type type, bool allowCollection)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return type != typeof(IntPtr) && type != typeof(UIntPtr);
			}
			Type l_element = ElementType(type);
			if (l_element != null)
			{
				return allowCollection && IsSerializable(l_element, false);
			}
			if (type.IsValueType && type.Assembly == typeof(Object).Assembly)
			{
				return true;
			}
			return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsGenericType && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type);
		}

		/// <summary>The element type of an array or List&lt;T&gt;, else null.</summary>
		private static Type ElementType(Type type)
		{
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 ? type.GetElementType() : null;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return type.GetGenericArguments()[0];
			}
			return null;
		}
		#endregion

		#region Writing
		private static void WriteObject(Utf8JsonWriter writer, object obj, Type type, int depth)
		{
			writer.WriteStartObject();
			if (depth <= MaxDepth)
			{
				foreach (FieldInfo l_field in SerializedFields(type))
				{
					writer.WritePropertyName(l_field.Name);
					WriteValue(writer, l_field.GetValue(obj), l_field.FieldType, depth + 1);
				}
			}
			writer.WriteEndObject();
		}

		private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
		{
			if (type == typeof(string))
			{
				writer.WriteStringValue((string)value ?? "");
			}
			else if (type == typeof(bool))
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (type == typeof(float))
			{
				writer.WriteNumberValue((float)value);
			}
			else if (type == typeof(double))
			{
				writer.WriteNumberValue((double)value);
			}
			else if (type == typeof(ulong))
			{
				writer.WriteNumberValue((ulong)value);
			}
			else if (type == typeof(char))
			{
				writer.WriteNumberValue((int)(char)value);
			}
			else if (type.IsPrimitive || type.IsEnum)
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
			}
			else if (typeof(Object).IsAssignableFrom(type))
			{
				writer.WriteStartObject();
				writer.WriteNumber("instanceID", (Object)value ? ((Object)value).GetInstanceID() : 0);
				writer.WriteEndObject();
			}
			else if (ElementType(type) != null)
			{
				Type l_element = ElementType(type);
				writer.WriteStartArray();
				if (value != null)
				{
					foreach (object l_item in (IEnumerable)value)
					{
						WriteValue(writer, l_item, l_element, depth + 1);
					}
				}
				writer.WriteEndArray();
			}
			else
			{
				// Unity writes an absent nested object as one with default values.
				WriteObject(writer, value ?? Activator.CreateInstance(type, true), type, depth);
			}
		}
		#endregion

		#region Reading
		private static void ReadInto(JsonElement json, object target, Type type, int depth)
		{
			if (json.ValueKind != JsonValueKind.Object)
			{
				throw new ArgumentException("JSON parse error: the root of the text is not an object.");
			}
			foreach (FieldInfo l_field in SerializedFields(type))
			{
				JsonElement l_value;
				object l_read;
				if (json.TryGetProperty(l_field.Name, out l_value) && TryRead(l_value, l_field.FieldType, l_field.GetValue(target), depth + 1, out l_read))
				{
					l_field.SetValue(target, l_read);
				}
			}
		}

		/// <summary>Converts a JSON value to the type; false (keep the old value) when the kinds don't match.</summary>
		private static bool TryRead(JsonElement json, Type type, object existing, int depth, out object result)
		{
			result = existing;
			JsonValueKind l_kind = json.ValueKind;
			if (type == typeof(string))
			{
				if (l_kind == JsonValueKind.String)
				{
					result = json.GetString();
					return true;
				}
				return false;
			}
			if (type == typeof(bool))
			{
				if (l_kind == JsonValueKind.True || l_kind == JsonValueKind.False)
				{
					result = json.GetBoolean();
					return true;
				}
				return false;
			}
			if (type.IsPrimitive || type.IsEnum)
			{
				if (l_kind != JsonValueKind.Number)
				{
					return false;
				}
				if (type == typeof(float) || type == typeof(double))
				{
					result = Convert.ChangeType(json.GetDouble(), type);
				}
				else if (type.IsEnum)
				{
					result = Enum.ToObject(type, json.GetInt64());
				}
				else if (type == typeof(ulong))
				{
					result = json.GetUInt64();
				}
				else
				{
					long l_value;
					result = Convert.ChangeType(json.TryGetInt64(out l_value) ? l_value : (long)json.GetDouble(), type);
				}
				return true;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return false;
			}
			Type l_element = ElementType(type);
			if (l_element != null)
			{
				if (l_kind != JsonValueKind.Array)
				{
					return false;
				}
				List<object> l_items = new List<object>();
				foreach (JsonElement l_item in json.EnumerateArray())
				{
					object l_read;
					if (!TryRead(l_item, l_element, DefaultOf(l_element), depth + 1, out l_read))
					{
						l_read = DefaultOf(l_element);
					}
					l_items.Add(l_read);
				}
				if (type.IsArray)
				{
					Array l_array = Array.CreateInstance(l_element, l_items.Count);
					for (int i = 0; i < l_items.Count; ++i)
					{
						l_array.SetValue(l_items[i], i);
					}
					result = l_array;
				}
				else
				{
					IList l_list = (IList)Activator.CreateInstance(type);
					foreach (object l_item in l_items)
					{
						l_list.Add(l_item);
					}
					result = l_list;
				}
				return true;
			}
			if (l_kind != JsonValueKind.Object || depth > MaxDepth)
			{
				return false;
			}
			object l_target = existing ?? Activator.CreateInstance(type, true);
			ReadInto(json, l_target, type, depth);
			result = l_target;
			return true;
		}

		private static object DefaultOf(Type type)
		{
			if (type == typeof(string))
			{
				return "";
			}
			if (type.IsValueType)
			{
				return Activator.CreateInstance(type);
			}
			if (typeof(Object).IsAssignableFrom(type) || ElementType(type) != null)
			{
				return null;
			}
			return Activator.CreateInstance(type, true);
		}
		#endregion
	}
}
