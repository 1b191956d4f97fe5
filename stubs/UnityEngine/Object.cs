// Stand-in for the Unity engine: Object (destroyed objects compare equal to null), Destroy, Instantiate, the Find functions and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;

		[NonSerialized] internal readonly int m_InstanceID = ++_nextId;
		[NonSerialized] internal string m_Name = string.Empty;
		[NonSerialized] internal bool m_Destroyed;

		public string name {
			get => _getName();
			set => _setName(value);
		}

		internal virtual string _getName() => m_Name;
		internal virtual void _setName(string value) { m_Name = value ?? string.Empty; }

		public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
		public override bool Equals(object other) => other is Object o ? this == o : (other is null && m_Destroyed);
		public override int GetHashCode() => m_InstanceID;

		/// <summary>A destroyed object equals null, as the engine's objects do.</summary>
		public static bool operator ==(Object a, Object b)
		{
			if (a is null && b is null) return true;
			if (b is null) return a.m_Destroyed;
			if (a is null) return b.m_Destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !(o is null) && !o.m_Destroyed;

		// ---------- destroying

		/// <summary>Takes effect at the end of the frame (or t seconds later): OnDisable runs, children too.</summary>
		public static void Destroy(Object obj, float t = 0f) { Engine.QueueDestroy(obj, t); }

		/// <summary>A root object (or a component on one) survives the next Host.LoadScene.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go is null) return;
			if (!(go.transform.m_Parent is null)) {
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_DontDestroy = true;
		}

		// ---------- copying

		public static Object Instantiate(Object original) => Engine.Clone(original, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, (position, rotation));
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, (position, rotation));

		// ---------- finding (active scene objects only)

		public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		/// <summary>The array's element type is the asked type.</summary>
		public static Object[] FindObjectsOfType(Type type) => Engine.ToArray(Engine.FindObjects(type, false), type);
		public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The two bounds are dropped here, unlike Unity, whose RangeAttribute keeps them in its
		/// min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	/// <summary>AddComponent adds the required components first when they are missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// This stub takes only one required type, unlike Unity, whose RequireComponent also has
		/// constructors for two and three types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	/// <summary>AddComponent of a second one gives back the one already there.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute { }

	public class ScriptableObject : Object { }

	/// <summary>
	/// Copies as the engine serializes: public and [SerializeField] fields of primitives, enums, strings, engine
	/// structs, object references (remapped into the copy), arrays and lists of those, and [Serializable] classes.
	/// </summary>
	internal static class Serializer
	{
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (var f in _serializedFields(src.GetType())) {
				f.SetValue(dst, _copy(f.GetValue(src), map));
			}
		}

		static FieldInfo[] _serializedFields(Type type)
		{
			lock (_fields) {
				if (_fields.TryGetValue(type, out var found)) return found;
				var list = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) {
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (!_serializable(f.FieldType)) continue;
						list.Add(f);
					}
				}
				return _fields[type] = list.ToArray();
			}
		}

		static bool _serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && _element(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return _element(t.GetGenericArguments()[0]);
			return _element(t);
		}

		static bool _element(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray || t.IsGenericType || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.FullName != null && t.FullName.StartsWith("System.", StringComparison.Ordinal)) return false;
			bool marked = t.IsDefined(typeof(SerializableAttribute), false);
			if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || marked;
			return t.IsClass && marked;
		}

		static object _copy(object value, Dictionary<Object, Object> map)
		{
			switch (value) {
				case null:
					return null;
				case Object o:
					return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
				case string _:
					return value;
				case Array a: {
					var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) copy.SetValue(_copy(a.GetValue(i), map), i);
					return copy;
				}
				case IList list when value.GetType().IsGenericType: {
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in list) copy.Add(_copy(item, map));
					return copy;
				}
			}
			var type = value.GetType();
			if (type.IsValueType) return value;
			object instance = _new(type);
			CopyFields(value, instance, map);
			return instance;
		}

		internal static object _new(Type type)
		{
			try {
				return Activator.CreateInstance(type, true);
			} catch (MissingMethodException) {
				return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			}
		}
	}
}
