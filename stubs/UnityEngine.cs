// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): the engine is not rebuilt.
// It holds only the members that src/ and example/ call. The host (example/) does Unity's part:
// it builds the scene, calls Awake and Start, runs frames and reloads the scene on request.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public struct Vector2
	{
		public float x;

		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;

		public float y;

		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);

		public static Vector3 one => new Vector3(1f, 1f, 1f);

		public static Vector3 forward => new Vector3(0f, 0f, 1f);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Color
	{
		public float r;

		public float g;

		public float b;

		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red => new Color(1f, 0f, 0f, 1f);

		public static Color green => new Color(0f, 1f, 0f, 1f);

		public static Color white => new Color(1f, 1f, 1f, 1f);
	}

	public class Sprite
	{
	}

	public class AudioClip
	{
		public string name;
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Time
	{
		/// <summary>Each frame the host runs moves the time by this fixed step.</summary>
		public static float deltaTime = 0.02f;

		public static float time;
	}

	public static class Random
	{
		private static readonly System.Random m_Random = new System.Random();

		public static int Range(int min, int max) => m_Random.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		/// <summary>Set by the host (or a test) to its data folder.</summary>
		public static string persistentDataPath = ".";

		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url + " (no browser here)");
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Kept in one file under persistentDataPath, written on each change, so a restart finds them.
	/// </summary>
	public static class PlayerPrefs
	{
		private static string m_File;

		private static Dictionary<string, string> m_Values;

		private static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (file != m_File)
				{
					m_File = file;
					m_Values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				}
				return m_Values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string value) ? value : defaultValue;

		public static int GetInt(string key, int defaultValue = 0) => int.Parse(GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

		public static float GetFloat(string key, float defaultValue) => float.Parse(GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			// Written to disk on every set here; Unity keeps changes in memory until Save or a
			// normal quit.
			Save();
		}

		public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

		public static void SetFloat(string key, float value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

		public static void Save()
		{
			string[] lines = Values.Select(p => p.Key + "\t" + p.Value).ToArray();
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(m_File, lines);
		}
	}

	public class GameObject
	{
		private readonly List<Component> m_Components = new List<Component>();

		public string name;

		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here; Unity's constructor gives a plain Transform.
			transform = (Transform)AddComponent(typeof(RectTransform));
		}

		public Transform transform { get; }

		public bool activeSelf { get; private set; } = true;

		/// <summary>
		/// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			m_Components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => m_Components.Find(type.IsInstanceOfType);

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public T[] GetComponents<T>() where T : Component => m_Components.OfType<T>().ToArray();
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public string name => gameObject.name;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		private readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition;

		public Vector3 localScale = Vector3.one;

		public Vector3 eulerAngles;

		public Transform parent { get; private set; }

		public int childCount => m_Children.Count;

		public Vector3 position
		{
			// Only adds offsets up the parent chain here; Unity also applies each parent's
			// rotation and scale.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Transform GetChild(int index) => m_Children[index];

		public void SetParent(Transform newParent)
		{
			parent?.m_Children.Remove(this);
			parent = newParent;
			newParent?.m_Children.Add(this);
		}

		/// <summary>A direct child by name, or an "a/b" path; inactive ones too. Null when missing.</summary>
		public Transform Find(string path)
		{
			Transform found = this;
			foreach (string part in path.Split('/'))
			{
				found = found.m_Children.Find(c => c.name == part);
				if (found == null)
				{
					return null;
				}
			}
			return found;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound: " + clip.name + " (no sound device here)");
	}

	public class Animator : Component
	{
		public string playedState;

		public float playedTime;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			playedState = stateName;
			playedTime = normalizedTime;
		}
	}

	/// <summary>
	/// Holds the frame loop: Invoke and coroutines wait here until the host runs frames.
	/// </summary>
	public class MonoBehaviour : Component
	{
		private class Waiting
		{
			public MonoBehaviour owner;

			public string method;

			public IEnumerator routine;

			public float due;
		}

		private static readonly List<Waiting> m_Waiting = new List<Waiting>();

		public void Invoke(string methodName, float time) => m_Waiting.Add(new Waiting { owner = this, method = methodName, due = Time.time + time });

		public void CancelInvoke(string methodName) => m_Waiting.RemoveAll(w => w.owner == this && w.method == methodName);

		/// <summary>
		/// Returns nothing here; Unity returns a Coroutine handle.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Resume(new Waiting { owner = this, routine = routine });

		public void StopCoroutine(IEnumerator routine) => m_Waiting.RemoveAll(w => w.routine == routine);

		private static void Resume(Waiting waiting)
		{
			if (waiting.routine.MoveNext())
			{
				waiting.due = Time.time + ((waiting.routine.Current as WaitForSeconds)?.seconds ?? 0f);
				m_Waiting.Add(waiting);
			}
		}

		/// <summary>The host's part: moves the time one frame and runs what has come due.</summary>
		public static void RunFrame()
		{
			Time.time += Time.deltaTime;
			foreach (Waiting waiting in m_Waiting.FindAll(w => w.due <= Time.time))
			{
				if (!m_Waiting.Remove(waiting))
				{
					continue;
				}
				if (waiting.routine != null)
				{
					Resume(waiting);
				}
				else
				{
					waiting.owner.GetType().GetMethod(waiting.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(waiting.owner, null);
				}
			}
		}

		/// <summary>The host's part: a scene that goes takes its invokes and coroutines with it.</summary>
		public static void StopAll() => m_Waiting.Clear();
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The scene asked for, or -1; the host loads it once the current call has finished.</summary>
		public static int requestedScene = -1;

		public static void LoadScene(int sceneBuildIndex) => requestedScene = sceneBuildIndex;
	}
}
