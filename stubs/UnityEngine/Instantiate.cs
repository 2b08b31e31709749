// Stand-in for the Unity engine: Object.Instantiate. A GameObject is copied with its children and
// components; references to objects inside the copied hierarchy are remapped to their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static partial class Engine
	{
		internal static Object Instantiate(Object original, Transform parent, bool withParent, bool withPose, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNullOrDestroyed(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Cloner cloner = new Cloner();
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).m_GameObject;
			if (source == null) {
				// An original that is neither a GameObject nor a Component is copied shallowly
				// here, so its reference fields stay shared with the original, unlike Unity, which
				// makes a serialized copy of such an object.
				Object copy = (Object)original.EngineMemberwiseClone();
				copy.EngineNewIdentity();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			GameObject root = cloner.CloneTree(source.m_Transform, null);
			root.name = source.name + "(Clone)";
			cloner.CopyComponentFields();

			Transform rt = root.m_Transform;
			if (withParent && parent != null) {
				rt.m_Parent = parent;
				parent.m_Children.Add(rt);
			} else if (withPose) {
				rt.m_LocalPosition = position;
				rt.m_LocalRotation = rotation;
			} else {
				rt.m_LocalPosition = source.m_Transform.position;
				rt.m_LocalRotation = source.m_Transform.rotation;
			}

			List<GameObject> nodes = cloner.m_Nodes;
			for (int i = 0; i < nodes.Count; i++) RegisterGameObject(nodes[i]);
			for (int i = 0; i < nodes.Count; i++) {
				GameObject go = nodes[i];
				if (go.activeInHierarchy) ActivateScripts(go);
			}
			return original is GameObject ? root : cloner.Remap(original);
		}

		sealed class Cloner
		{
			const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			static readonly Assembly s_StubAssembly = typeof(Object).Assembly;
			static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			static readonly Dictionary<Type, FieldInfo[]> s_SerializedFields = new Dictionary<Type, FieldInfo[]>();

			readonly Dictionary<object, object> m_Map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			readonly List<KeyValuePair<Component, Component>> m_Components = new List<KeyValuePair<Component, Component>>();
			internal readonly List<GameObject> m_Nodes = new List<GameObject>();

			internal Object Remap(Object o)
			{
				object copy;
				return m_Map.TryGetValue(o, out copy) ? (Object)copy : o;
			}

			/// <summary>New objects and components for the hierarchy (fields not yet copied), not registered.</summary>
			internal GameObject CloneTree(Transform src, Transform newParent)
			{
				GameObject sg = src.m_GameObject;
				GameObject g = new GameObject(sg.name, true);
				g.tag = sg.tag;
				g.layer = sg.layer;
				g.m_ActiveSelf = sg.m_ActiveSelf;
				m_Map[sg] = g;
				m_Nodes.Add(g);
				for (int i = 0; i < sg.m_Components.Count; i++) {
					Component c = sg.m_Components[i];
					if (c.m_Destroyed) continue;
					Component nc;
					Transform st = c as Transform;
					if (st != null) {
						Transform nt = new Transform();
						nt.m_LocalPosition = st.m_LocalPosition;
						nt.m_LocalRotation = st.m_LocalRotation;
						nt.m_LocalScale = st.m_LocalScale;
						nc = nt;
					} else {
						nc = (Component)Activator.CreateInstance(c.GetType(), true);
						Behaviour sb = c as Behaviour;
						if (sb != null) ((Behaviour)nc).m_Enabled = sb.m_Enabled;
						m_Components.Add(new KeyValuePair<Component, Component>(c, nc));
					}
					Link(g, nc);
					m_Map[c] = nc;
				}
				if (newParent != null) {
					g.m_Transform.m_Parent = newParent;
					newParent.m_Children.Add(g.m_Transform);
				}
				for (int i = 0; i < src.m_Children.Count; i++) {
					if (!src.m_Children[i].m_Destroyed) CloneTree(src.m_Children[i], g.m_Transform);
				}
				return g;
			}

			/// <summary>
			/// Fields declared by the game's scripts are copied as Unity serializes them (public or
			/// [SerializeField], of a serializable type; the rest keep the new instance's values).
			/// Fields declared by stand-in classes (engine and library components) are all copied.
			/// </summary>
			internal void CopyComponentFields()
			{
				for (int i = 0; i < m_Components.Count; i++) {
					Component src = m_Components[i].Key, dst = m_Components[i].Value;
					for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
						if (t.Assembly == s_StubAssembly) CopyLooseFieldsOf(t, src, dst);
						else {
							foreach (FieldInfo f in SerializedFields(t)) f.SetValue(dst, CopySerialized(f.GetValue(src), 0));
						}
					}
				}
			}

			// ---- Unity's serialization rules (game scripts) ----

			static FieldInfo[] SerializedFields(Type t)
			{
				lock (s_SerializedFields) {
					FieldInfo[] fields;
					if (s_SerializedFields.TryGetValue(t, out fields)) return fields;
					List<FieldInfo> list = new List<FieldInfo>();
					foreach (FieldInfo f in t.GetFields(InstanceFields)) {
						if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (IsSerializable(f.FieldType)) list.Add(f);
					}
					fields = list.ToArray();
					s_SerializedFields[t] = fields;
					return fields;
				}
			}

			static bool IsSerializable(Type t)
			{
				if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
				return IsSerializableElement(t);
			}

			static bool IsSerializableElement(Type t)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
				if (typeof(Object).IsAssignableFrom(t)) return true;
				if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface) return false;
				if (t.IsValueType && t.Namespace == "UnityEngine") return true;
				string ns = t.Namespace ?? "";
				return (t.Attributes & TypeAttributes.Serializable) != 0 && !ns.StartsWith("System", StringComparison.Ordinal) && !typeof(Delegate).IsAssignableFrom(t);
			}

			object CopySerialized(object v, int depth)
			{
				// A null value stays null here, unlike Unity, which does not keep null for a field
				// of a custom serializable class and gives a new instance with default values
				// instead.
				if (v == null) return null;
				Object o = v as Object;
				if (o != null) return Remap(o);
				// The runtime type of the value is copied here, so an instance of a derived class
				// stays derived, unlike Unity's default serialization, which keeps only the
				// declared field type and its fields.
				Type t = v.GetType();
				if (t.IsPrimitive || t.IsEnum || v is string) return v;
				Array a = v as Array;
				if (a != null) {
					Array na = Array.CreateInstance(t.GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopySerialized(a.GetValue(i), depth + 1), i);
					return na;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
					IList nl = (IList)Activator.CreateInstance(t);
					foreach (object item in (IList)v) nl.Add(CopySerialized(item, depth + 1));
					return nl;
				}
				if (t.IsValueType && t.Namespace == "UnityEngine") return v;
				// Nested custom class instances are cut off at this depth (an instance reached at
				// depth 8 becomes null), which is shallower than Unity's serialization depth limit
				// of 10.
				if (depth > 7) return null;
				// A [Serializable] class or struct: a new instance with its serialized fields copied.
				object copy = t.IsValueType ? v : (t.GetConstructor(InstanceFields | BindingFlags.FlattenHierarchy, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
				for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType) {
					foreach (FieldInfo f in SerializedFields(bt)) f.SetValue(copy, CopySerialized(f.GetValue(v), depth + 1));
				}
				return copy;
			}

			// ---- stand-in classes: every field, containers renewed ----

			void CopyLooseFieldsOf(Type t, object src, object dst)
			{
				foreach (FieldInfo f in t.GetFields(InstanceFields)) {
					if (f.IsLiteral) continue;
					f.SetValue(dst, CopyLoose(f.GetValue(src)));
				}
			}

			object CopyLoose(object v)
			{
				if (v == null) return null;
				Object o = v as Object;
				if (o != null) return Remap(o);
				Type t = v.GetType();
				if (t.IsValueType || v is string) return v;
				object done;
				if (m_Map.TryGetValue(v, out done)) return done;
				Array a = v as Array;
				if (a != null) {
					Array na = Array.CreateInstance(t.GetElementType(), a.Length);
					m_Map[v] = na;
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyLoose(a.GetValue(i)), i);
					return na;
				}
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
					IList nl = (IList)Activator.CreateInstance(t);
					m_Map[v] = nl;
					foreach (object item in (IList)v) nl.Add(CopyLoose(item));
					return nl;
				}
				if (t.Assembly == s_StubAssembly) {
					object copy = s_MemberwiseClone.Invoke(v, null);
					m_Map[v] = copy;
					for (Type bt = t; bt != typeof(object); bt = bt.BaseType) CopyLooseFieldsOf(bt, v, copy);
					return copy;
				}
				return v;
			}
		}
	}
}
