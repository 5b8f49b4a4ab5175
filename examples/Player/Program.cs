// Plays the Unity player's part for the game's scripts: it builds the start scene (the object holding
// Main and PrefabManager; with --editor the level designer's scene), steps frames of 1/60 s and reads
// commands, one a line, from standard input. Run it from the repository root, where Assets/ lies.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Script.Data;
using Script.Gui;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	static void Main(string[] args)
	{
		// The flag only sets Debug.isDebugBuild, which Main.IsDebug reads back.
		Debug.isDebugBuild = args.Contains("--debug");
		var main = new GameObject("Main");
		if (args.Contains("--editor"))
		{
			Application.isEditor = true;
			// Main is made inactive before its components are added, so its Start does not run
			// until 'toggle Main on' activates it; the two editor prefabs start first.
			main.SetActive(false);
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("prefabs/Editor/SegmentEditor")).name = "SegmentEditor";
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("prefabs/Editor/SegmentHeightmap")).name = "SegmentHeightmap";
			Console.WriteLine("Editor scene: SegmentEditor, SegmentHeightmap and Main (inactive: 'toggle Main on' plays).");
		}
		main.AddComponent<PrefabManager>();
		main.AddComponent<global::Main>();
		// Two frames pass before the first command is read, so the start-up of the scene
		// (Main.Start and the main menu) has already run.
		Engine.Step(2);

		string line;
		// Reading stops at the end of input, which ends the program just as 'quit' does.
		while ((line = Console.ReadLine()) != null)
		{
			// Empty entries are dropped, so "step   3" gives the words "step" and "3"; blank lines
			// and lines starting with # are skipped without being echoed.
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			// The echo marks which command produced the output lines that follow it.
			Console.WriteLine("> " + line.Trim());
			try
			{
				if (!Run(words))
					return;
			}
			catch (Exception e)
			{
				// Any failure (a bad number, an unknown object, a missing word) is printed, and
				// the loop goes on with the next line.
				Console.WriteLine("Error: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Returns false only for quit. Apart from step and wait, which set their own frame counts,
	/// each command that changes the game steps one frame so its effect has been processed before
	/// the next command.
	/// </summary>
	static bool Run(string[] words)
	{
		// Null when only the command word is given; step then defaults to one frame, while
		// commands that need a name or number fail and report an error.
		var argument = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "step":
				Engine.Step(int.Parse(argument ?? "1"));
				break;
			case "wait":
				// Seconds become frames at 60 per second, rounded: "wait 0.5" steps 30 frames and
				// "wait 0.01" steps 1, since 0.6 rounds up.
				Engine.Step((int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) * 60));
				break;
			case "key":
				// The key name is case-insensitive, so "key space" and "key Space" both parse.
				Input.PressKey(Enum.Parse<KeyCode>(argument, true));
				Engine.Step();
				break;
			case "tap":
				// Takes fractions of the screen: "tap 0.5 0.25" taps at half the screen width and
				// a quarter of its height, in pixels.
				Input.Tap(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture) * Screen.width, float.Parse(words[2], CultureInfo.InvariantCulture) * Screen.height));
				Engine.Step();
				break;
			case "click":
				var button = Find(argument).GetComponent<Button>();
				// A button that is inactive or disabled is refused rather than invoked, so a click
				// works only where a player could click.
				if (button == null || !button.isActiveAndEnabled)
					throw new InvalidOperationException(argument + " is not a button that can be clicked now");
				button.onClick.Invoke();
				Engine.Step();
				break;
			case "toggle":
				var target = Find(argument);
				var toggle = target.GetComponent<Toggle>();
				// A Toggle has its isOn set, so its own listeners react; any other object is
				// activated or deactivated instead. Any third word other than "on" means off.
				if (toggle != null)
					toggle.isOn = words[2] == "on";
				else
					target.gameObject.SetActive(words[2] == "on");
				Engine.Step();
				break;
			case "call":
				// The words after the method name are passed as string arguments and converted to
				// the parameter types.
				Call(Find(argument), words[2], words.Skip(3).ToArray());
				Engine.Step();
				break;
			case "gizmos":
				// The gizmo list is cleared first, so only what this object and its children
				// (inactive ones included) draw is printed.
				Gizmos.drawn.Clear();
				foreach (var behaviour in Find(argument).GetComponentsInChildren<MonoBehaviour>(true))
				{
					Engine.Call(behaviour, "OnDrawGizmos");
					Engine.Call(behaviour, "OnDrawGizmosSelected");
				}
				Gizmos.drawn.ForEach(g => Console.WriteLine("  " + g));
				break;
			case "show":
				Show();
				break;
			case "tree":
				// With no argument, every root is printed; with a path, only that object's
				// subtree.
				foreach (var root in argument == null ? Roots() : new[] { Find(argument).gameObject })
					Tree(root.transform, "");
				break;
			case "quit":
				return false;
			default:
				throw new InvalidOperationException("unknown command " + words[0]);
		}
		return true;
	}

	static GameObject[] Roots() => Engine.Roots().ToArray();

	/// <summary>
	/// Removes the 7-character "(Clone)" suffix that Instantiate adds: "Main(Clone)" becomes
	/// "Main".
	/// </summary>
	static string Plain(string name) => name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;

	// A path of object names from a root; "(Clone)" may be left out.
	static Transform Find(string path)
	{
		// Roots named by the first part, with or without "(Clone)", are tried with active roots
		// first. Each is walked part by part through its direct children; a null from a missing
		// child carries through t?. to the end, so that root is skipped. The first root on which
		// the whole path resolves wins.
		var parts = path.Split('/');
		var found = Roots().OrderBy(r => r.activeSelf ? 0 : 1).Select(r => r.transform)
			.Where(r => Plain(r.name) == parts[0] || r.name == parts[0])
			.Select(r => parts.Skip(1).Aggregate(r, (t, part) => t?.Cast<Transform>().FirstOrDefault(c => c.name == part || Plain(c.name) == part)))
			.FirstOrDefault(t => t != null);
		return found ?? throw new InvalidOperationException("no object " + path);
	}

	static void Call(Transform target, string methodName, string[] args)
	{
		foreach (var component in target.GetComponents<Component>())
		{
			// Only the first component with a public instance method of that name is used; the
			// method must have no more required parameters than the arguments given and at least
			// as many parameters in total. Later components are not tried.
			var method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
			if (method == null)
				continue;
			// Optional parameters left out take their declared default values.
			var values = method.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
			var result = method.Invoke(component, values);
			// Unity objects and enumerables other than strings print as comma-separated names,
			// each element being cast to UnityEngine.Object. Value types and strings print with
			// ToString, other objects print as indented JSON, and null prints nothing.
			if (result is UnityEngine.Object || result is System.Collections.IEnumerable && !(result is string))
				Console.WriteLine(string.Join(", ", (result as System.Collections.IEnumerable ?? new[] { result }).Cast<UnityEngine.Object>().Select(o => o.name)));
			else if (result != null)
				Console.WriteLine(result is ValueType || result is string ? result.ToString() : JsonUtility.ToJson(result, true));
			return;
		}
		throw new InvalidOperationException("no public method " + methodName + " on " + target.name);
	}

	/// <summary>
	/// Enum names are case-insensitive; a bool is true only for "on" or "true"; everything else
	/// goes through ChangeType with the invariant culture, so "1.5" parses the same way under every
	/// locale.
	/// </summary>
	static object Convert(string value, Type type) =>
		type.IsEnum ? Enum.Parse(type, value, true) : type == typeof(bool) ? value == "on" || value == "true" : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

	static void Show()
	{
		// Prints the state, then the buttons, toggles and non-empty texts of each active root
		// canvas, then a line about the run if one is going on.
		Console.WriteLine("state: " + global::Main.State);
		foreach (var root in Roots().Where(r => r.activeInHierarchy && r.GetComponent<Canvas>() != null))
		{
			Console.WriteLine("[" + Plain(root.name) + "]");
			foreach (var t in root.GetComponentsInChildren<Transform>())
			{
				// The root's name is left out of the path because the canvas is already printed as
				// a header.
				var path = string.Join("/", Path(t).Skip(1));
				var text = t.GetComponent<Text>();
				var button = t.GetComponent<Button>();
				var toggle = t.GetComponent<Toggle>();
				// The order is button, then toggle, then text. A button shows only a Text on its
				// own object; a label on a child object is printed as a separate line.
				if (button != null)
					Console.WriteLine($"  button {path}: {text?.text}{(button.enabled ? "" : " (disabled)")}");
				else if (toggle != null)
					Console.WriteLine($"  toggle {path}: {(toggle.isOn ? "on" : "off")}");
				else if (text != null && text.text != "")
					Console.WriteLine($"  {path}: {text.text}{(text.color.r > 0.9f && text.color.g < 0.5f ? " (red)" : "")}");
			}
		}
		var game = global::Main.CurrentGame;
		// In the menu before the first run there is no game, so only the UI is printed.
		if (game == null || game.PlayerRunner == null)
			return;
		var runner = game.PlayerRunner;
		var data = global::Main.playerData;
		var segment = game.GetCurrentSegment();
		Console.WriteLine($"run: runner at {runner.transform.position} on {runner.currentPath}{(runner.isFalling ? " (in the air)" : "")}{(runner.IsAlive ? "" : " (dead)")}, " +
			$"speed {runner.speed:0}, segment {segment.Id}, distance {data.CurrentRunDistance:0}m, score {data.CurrentRunScore:0}, gems {data.CurrentRunGems}, " +
			$"kills {data.CurrentRunKills}, power-up {runner.powerupController.activePowerup}{(runner.powerupController.isExtraLife ? ", extra life" : "")}");
	}

	/// <summary>
	/// Builds the path from the root down; only the root's name loses "(Clone)".
	/// </summary>
	static string[] Path(Transform t) => t.parent == null ? new[] { Plain(t.name) } : Path(t.parent).Append(t.name).ToArray();

	static void Tree(Transform t, string indent)
	{
		// Every component except the Transform is listed by type name; a MeshFilter with a mesh
		// shows the mesh name and its bounds as width x height.
		var components = string.Join(", ", t.GetComponents<Component>().Where(c => !(c is Transform))
			.Select(c => c is MeshFilter { mesh: not null } filter ? $"MeshFilter: mesh {filter.mesh.name} {filter.mesh.bounds.size.x}x{filter.mesh.bounds.size.y}" : c.GetType().Name));
		Console.WriteLine($"{indent}{t.name}{(t.gameObject.activeSelf ? "" : " (inactive)")} {t.localPosition}{(components == "" ? "" : " [" + components + "]")}");
		// Children are visited in order, indented two spaces more per level.
		foreach (Transform child in t)
			Tree(child, indent + "  ");
	}
}
