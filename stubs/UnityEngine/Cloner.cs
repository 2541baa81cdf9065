// Stand-in for Unity 4's Instantiate: clones a GameObject hierarchy, making each component new and
// copying the fields Unity serialises, with references into the hierarchy pointed at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CloneObject(source, null, map, pairs);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> pair in pairs)
				CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			if (position.HasValue)
			{
				copy.transform.localPosition = position.Value;
				copy.transform.localRotation = rotation.Value;
			}
			foreach (KeyValuePair<Component, Component> pair in pairs)
				if (pair.Value is ISerializationCallbackReceiver receiver)
					receiver.OnAfterDeserialize();
			foreach (KeyValuePair<Component, Component> pair in pairs)
				Engine.Awaken(pair.Value);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			Transform t = copy.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (parent != null)
			{
				t.parentTransform = parent;
				parent.children.Add(t);
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component made = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(made);
				if (c is Behaviour b)
					((Behaviour)made).enabled = b.enabled;
				map[c] = made;
				pairs.Add(new KeyValuePair<Component, Component>(c, made));
			}
			foreach (Transform child in source.transform.children)
				CloneObject(child.gameObject, t, map, pairs);
			return copy;
		}

		static bool EngineType(Type type)
		{
			return type.Assembly == typeof(Object).Assembly;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialised(f))
						continue;
					object value;
					if (TryMap(f.GetValue(from), f.FieldType, map, out value))
						f.SetValue(to, value);
				}
			}
		}

		static bool Serialised(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(CompilerGeneratedAttribute), false))
				return false;
			if (EngineType(f.DeclaringType))
				return true;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static bool TryMap(object value, Type type, Dictionary<object, object> map, out object result)
		{
			result = value;
			if (value == null || type.IsPrimitive || type.IsEnum || type == typeof(string) || (type.IsValueType && !typeof(Object).IsAssignableFrom(type)))
				return !type.IsPointer;
			if (value is Object o)
			{
				object mapped;
				if (map.TryGetValue(o, out mapped))
					result = mapped;
				return true;
			}
			if (type.IsArray)
			{
				Array source = (Array)value;
				Type element = type.GetElementType();
				Array copy = Array.CreateInstance(element, source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object item;
					if (!TryMap(source.GetValue(i), element, map, out item))
						return false;
					copy.SetValue(item, i);
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)value;
				Type element = type.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object entry in source)
				{
					object item;
					if (!TryMap(entry, element, map, out item))
						return false;
					copy.Add(item);
				}
				result = copy;
				return true;
			}
			if (type.IsClass && ((type.IsSerializable && !type.FullName.StartsWith("System.")) || EngineType(type)) && !typeof(Delegate).IsAssignableFrom(type))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, type, map);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
