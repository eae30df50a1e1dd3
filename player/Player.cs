/*
 * Runs the game without a window. Start prepares the save folder, registers the scenes and loads
 * Boot. Main then reads standard input one command a line and passes each to Run, stopping on a
 * quit command, the end of input or an engine quit request. Run turns each command into frame
 * steps, messages to named objects, key, touch or focus input, or notifications raised on the
 * plug-in agents. Look returns a text picture of the active screens, the car, the zones, the
 * cameras and the playing sounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Framework.CarMechanics;
using UnityEngine;

/// <summary>Settings the player reads from the environment.</summary>
public static class Settings
{
	/// <summary>
	/// A relative path such as the default is made absolute against the current directory in Start.
	/// </summary>
	public static string SaveDir { get { return Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save"; } }
	public static string BundleUrl { get { return Environment.GetEnvironmentVariable("BUNDLE_URL") ?? "http://127.0.0.1:8000/"; } }
}

/// <summary>
/// Stands in for Unity's player: loads the boot scene, runs frames of 1/30 s and hands on the
/// user's commands, one a line.
/// </summary>
public static class Player
{
	public const float Frame = 1f / 30f;
	/// <summary>
	/// Only Main sets this; callers that use Start and Run directly step frames without sleeping.
	/// </summary>
	public static bool RealTime;

	public static void Main()
	{
		RealTime = true;
		Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && Run(line)) { }
		Console.WriteLine("quit");
	}

	public static void Start()
	{
		Directory.CreateDirectory(Settings.SaveDir);
		Engine.PersistentDataPath = Path.GetFullPath(Settings.SaveDir);
		Scenes.Register();
		Engine.LoadScene("Boot");
	}

	/// <summary>Runs one command; false when the player should stop.</summary>
	public static bool Run(string line)
	{
		string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		switch (a[0])
		{
			case "wait":
				// Seconds become whole frames by rounding: wait 2 runs 60 steps, and wait 0.01
				// runs none; the invariant culture makes 0.5 parse with a dot on any machine.
				for (int i = (int)Math.Round(float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture) / Frame); i > 0 && !Engine.QuitRequested; i--)
				{
					Engine.Step(Frame);
					if (RealTime) Thread.Sleep((int)(Frame * 1000));
				}
				break;
			case "click":
			case "send":
				// click sends OnClick; send takes a method name and an optional argument that
				// Argument converts; Unity's Find sees only active objects.
				GameObject target = GameObject.Find(a[1]);
				if (target == null) Console.WriteLine("no active object " + a[1]);
				else if (a[0] == "click") target.SendMessage("OnClick");
				else target.SendMessage(a[2], a.Length > 3 ? Argument(target, a[2], a[3]) : null);
				break;
			case "key":
				Engine.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1]), a[2] == "down");
				break;
			case "touch":
				if (a[1] == "none") Engine.SetTouches();
				else Engine.SetTouches(new Touch { fingerId = int.Parse(a[1]), position = new Vector2(float.Parse(a[2]), float.Parse(a[3])),
					phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), a[4]) });
				break;
			case "focus":
				Engine.Focus(bool.Parse(a[1]));
				break;
			case "push":
				NativeGCMAgent.NotificationReceived(Fields(a));
				break;
			case "tap":
				NativeNotificationAgent.NotificationClicked(Fields(a));
				break;
			case "look":
				Console.Write(Look());
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command " + a[0]);
				break;
		}
		// A command that made the engine request quit also ends the loop.
		return !Engine.QuitRequested;
	}

	/// <summary>The argument as the type the receiving method takes.</summary>
	static object Argument(GameObject target, string method, string text)
	{
		// The first behaviour, on the target or its children, that has an instance method of that
		// name taking one parameter decides the type. For example, send Obj Method 3 passes the
		// int 3 when that method takes an int. With no such method, the text is passed as a
		// string.
		foreach (MonoBehaviour b in target.GetComponentsInChildren<MonoBehaviour>())
		{
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m != null && m.GetParameters().Length == 1) return Convert.ChangeType(text, m.GetParameters()[0].ParameterType);
		}
		return text;
	}

	static Dictionary<string, string> Fields(string[] a)
	{
		// Turns the key=value words after the command into a dictionary: a=1 b c=x=y gives a to 1,
		// b to an empty string and c to x=y; a repeated key makes ToDictionary throw.
		return a.Skip(1).Select(f => f.Split(new[] { '=' }, 2)).ToDictionary(f => f[0], f => f.Length > 1 ? f[1] : string.Empty);
	}

	/// <summary>What the screen shows: active screens with their visible labels and sprites, the car, the zones, the sounds.</summary>
	public static string Look()
	{
		var s = new StringBuilder();
		GameObject ui = GameObject.Find("UI Root");
		for (int i = 0; ui != null && i < ui.transform.childCount; i++)
		{
			Transform screen = ui.transform.GetChild(i);
			if (!screen.gameObject.activeInHierarchy) continue;
			s.AppendLine("screen " + screen.name);
			foreach (MonoBehaviour w in screen.GetComponentsInChildren<MonoBehaviour>())
			{
				if (!w.gameObject.activeInHierarchy || !Visible(w.transform)) continue;
				// A widget deeper than the screen's direct children carries only its parent's name
				// as prefix, such as WheelRing/Wheel.
				string name = w.transform.parent == screen ? w.name : w.transform.parent.name + "/" + w.name;
				if (w is UILabel label) s.AppendLine("  label " + name + ": " + label.text);
				if (w is UISprite sprite)
				{
					float angle = w.transform.localEulerAngles.z;
					// Angles above 180 are shown as negative turns, so 270 prints as turned -90.
					s.AppendLine("  sprite " + name + ": " + sprite.spriteName + (angle != 0 ? " turned " + Math.Round(angle > 180 ? angle - 360 : angle) : ""));
				}
			}
		}
		if (CarCotroller.Instance != null)
		{
			CarCotroller car = CarCotroller.Instance;
			s.AppendLine("car position " + car.transform.position + " speed " + car.GetComponent<Rigidbody>().velocity.magnitude.ToString("F1")
				+ " gear " + (car.IsForward ? "forward" : "reverse") + " cargo " + (CarCargoContainer.Instance.isLoaded ? "loaded" : "empty"));
		}
		foreach (CarLoadingPoint p in UnityEngine.Object.FindObjectsOfType<CarLoadingPoint>()) s.AppendLine("load zone cargo " + p.cargosCount);
		foreach (CarUnloadingPoint p in UnityEngine.Object.FindObjectsOfType<CarUnloadingPoint>()) s.AppendLine("unload zone cargo " + p.cargosCount);
		foreach (Framework.CameraControllers.GameCamera c in UnityEngine.Object.FindObjectsOfType<Framework.CameraControllers.GameCamera>()) s.AppendLine("camera " + c.name);
		string playing = string.Join(" ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.name + (a.mute ? "(muted)" : "")));
		if (playing.Length > 0) s.AppendLine("playing " + playing);
		return s.ToString();
	}

	static bool Visible(Transform t)
	{
		// An object counts as hidden when it or any ancestor has x scale zero or less, as the
		// victory stars do before their tweens grow them.
		for (; t != null; t = t.parent)
			if (t.localScale.x <= 0) return false;
		return true;
	}
}
