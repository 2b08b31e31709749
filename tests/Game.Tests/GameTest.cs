using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the game's tests: a fresh engine stand-in, fresh statics of the game and the stand-ins,
/// and a temp folder for the save and PlayerPrefs.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath;

	protected GameTest()
	{
		EngineHost.Reset();
		Statics.Reset();
		// No test reaches the address written in the game: a closed port of this machine unless
		// a test starts the challenge server stand-in.
		Manager_Game.URL_challengeServer = "http://127.0.0.1:9/challenge/";
		dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		EngineHost.PersistentDataPath = dataPath;
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	/// <summary>A new active GameObject with one component.</summary>
	protected static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>A new GameObject under a parent.</summary>
	protected static GameObject Obj(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	protected static GameObject Obj(Component parent, string name)
	{
		return Obj(parent.gameObject, name);
	}

	/// <summary>A new GameObject under a parent, with one component.</summary>
	protected static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Obj(parent, name).AddComponent<T>();
	}

	protected static T Child<T>(Component parent, string name) where T : Component
	{
		return Obj(parent, name).AddComponent<T>();
	}

	/// <summary>
	/// A new GameObject, under parent when one is given, whose component's fields are set before its
	/// Awake and OnEnable, as a scene's are.
	/// </summary>
	protected static Component Inactive(Type type, Component parent, string name, Action<Component> set)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent.transform;
		Component c = go.AddComponent(type);
		if (set != null)
			set(c);
		go.SetActive(true);
		return c;
	}

	protected static T Inactive<T>(Component parent, string name, Action<T> set) where T : Component
	{
		return (T)Inactive(typeof(T), parent, name, c => { if (set != null) set((T)c); });
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			EngineHost.Step();
	}

	/// <summary>Steps frames until the condition holds; fails the test after the given seconds.</summary>
	protected static void Until(Func<bool> condition, float seconds)
	{
		for (float t = 0; !condition(); t += 1f / 60f) {
			Assert.True(t < seconds, "timed out; errors: " + string.Join("\n", EngineHost.Errors));
			EngineHost.Step();
		}
	}

	/// <summary>Writes the save file as an earlier session left it: a new save, filled; no save is loaded.</summary>
	protected static void WriteSaveFile(Action<FSData> fill)
	{
		FSSave.Data = new FSData();
		fill(FSSave.Data);
		FSSave.Save();
		FSSave.Data = null;
	}

	/// <summary>The save file as FSSave.Load reads it; the live save data stays in place.</summary>
	protected static FSData SavedData()
	{
		FSData live = FSSave.Data;
		FSSave.Load();
		FSData saved = FSSave.Data;
		FSSave.Data = live;
		return saved;
	}

	/// <summary>Sends a message as a button, trigger or animation event would.</summary>
	protected static void Send(Component target, string message, object value = null)
	{
		if (value == null)
			target.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else
			target.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}

	protected static void Click(Component button)
	{
		Send(button, "OnClick");
	}

	/// <summary>
	/// Puts every static field of the game and of the stand-ins outside the engine back to the value
	/// it had when the type was first initialised (collections: empty again), so tests don't see each
	/// other's managers, saves and registries.
	/// </summary>
	static class Statics
	{
		class Saved
		{
			public FieldInfo field;
			public object value;
			public Type collectionType;
			public ArrayList items;
		}

		static List<Saved> initial;

		public static void Reset()
		{
			if (initial == null)
				Snapshot();
			foreach (Saved saved in initial)
			{
				object value = saved.value;
				if (value is Array)
					value = ((Array)value).Clone();
				else if (saved.collectionType != null)
				{
					value = saved.field.IsInitOnly ? saved.field.GetValue(null) : Activator.CreateInstance(saved.collectionType);
					if (value is IDictionary)
					{
						((IDictionary)value).Clear();
						foreach (DictionaryEntry item in saved.items) ((IDictionary)value).Add(item.Key, item.Value);
					}
					else if (value is IList)
					{
						((IList)value).Clear();
						foreach (object item in saved.items) ((IList)value).Add(item);
					}
				}
				if (!saved.field.IsInitOnly)
					saved.field.SetValue(null, value);
			}
		}

		static void Snapshot()
		{
			initial = new List<Saved>();
			Assembly[] assemblies = { typeof(Manager_Game).Assembly, typeof(UILabel).Assembly };
			foreach (Assembly assembly in assemblies)
			{
				foreach (Type type in assembly.GetTypes())
				{
					if (type.IsGenericTypeDefinition || (type.Namespace != null && type.Namespace.StartsWith("UnityEngine")))
						continue;
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (field.IsLiteral || field.Name.StartsWith("<>"))
							continue;
						Saved saved = new Saved { field = field, value = field.GetValue(null) };
						if (saved.value is IEnumerable && !(saved.value is string) && !(saved.value is Array))
						{
							saved.collectionType = saved.value.GetType();
							saved.items = new ArrayList();
							if (saved.value is IDictionary)
								foreach (DictionaryEntry item in (IDictionary)saved.value) saved.items.Add(item);
							else if (saved.value is IList)
								saved.items.AddRange((IList)saved.value);
						}
						initial.Add(saved);
					}
				}
			}
		}
	}
}
