// Stand-in for the Unity engine's services (Time, Screen, Input, Application, Debug, PlayerPrefs,
// JsonUtility) and for the player loop: EngineHost is the host's side, which runs the frames,
// presses keys, sends pause and quit and unloads the scene. A plain stand-in, nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class PendingInvoke
		{
			public MonoBehaviour target;
			public string methodName;
			public float due;
		}

		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<PendingInvoke> invokes = new List<PendingInvoke>();

		/// <summary>
		/// True while a tween runs or an Invoke waits.
		/// </summary>
		public static bool Busy { get { return DG.Tweening.DOTween.tweens.Count > 0 || invokes.Count > 0; } }

		/// <summary>
		/// One frame: Start for new scripts, Update, the Invokes that are due, the tweens, then the
		/// pressed keys are released.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			behaviours.RemoveAll(b => b.destroyed);
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started || !Runs(b)) continue;
				b.started = true;
				Messages.Send(b, "Start", null, false);
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && Runs(b)) Messages.Send(b, "Update", null, false);
			List<PendingInvoke> due = invokes.FindAll(i => i.due <= Time.time);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (PendingInvoke i in due)
			{
				invokes.Remove(i);
				if (!i.target.destroyed) Messages.Send(i.target, i.methodName, null, false);
			}
			DG.Tweening.DOTween.Step(Time.deltaTime);
			Input.pressed.Clear();
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		public static void PressKey(KeyCode key)
		{
			Input.pressed.Add(key);
		}

		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		public static void Quit()
		{
			SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		static void SendToAll(string methodName, object argument)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (Runs(b)) Messages.Send(b, methodName, argument, argument != null);
		}

		/// <summary>
		/// Destroys every object but those kept with DontDestroyOnLoad, with their Invokes and
		/// tweens.
		/// </summary>
		public static void UnloadScene()
		{
			foreach (GameObject go in GameObject.scene.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) Object.Destroy(go);
			invokes.RemoveAll(i => i.target.destroyed);
			DG.Tweening.DOTween.tweens.RemoveAll(t => t.target.destroyed);
			Time.timeScale = 1;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
	}

	public static class Application
	{
		public static string persistentDataPath = Path.GetTempPath();
		public static string identifier = "com.jalvibex.klondike";
		public static string version = "1.0.0";
		public static int targetFrameRate = -1;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>
	/// Kept in a file in persistentDataPath, read when the folder is first used.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, int> Values
		{
			get
			{
				if (loadedFrom != Application.persistentDataPath)
				{
					loadedFrom = Application.persistentDataPath;
					values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}
}
