using System;
using System.IO;
using System.Linq;
using Script.Data;
using Script.Data.Structs;
using Script.Data.Structs.GameObjects;
using Script.Data.Types;
using Script.Logic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A fresh scene, as the example builds it, with the player's progress in a new temporary folder.
/// </summary>
static class TestScene
{
	public static void NewProgress()
	{
		Engine.Reset();
		Application.isEditor = false;
		Debug.isDebugBuild = false;
		Main.IsUseLocalConfig = true;
		Script.Utils.Ads.Ads.viewerSkips = false;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString());
		LocalData.LoadData();
	}

	public static void SaveCoins(int coins, float totalDistance = 0)
	{
		var data = PlayerData.Load();
		data.Coins = coins;
		data.TotalDistance = totalDistance;
		data.Save();
	}

	public static void Start()
	{
		var main = new GameObject("Main");
		main.AddComponent<PrefabManager>();
		main.AddComponent<Main>();
		Engine.Step(2);
	}

	/// <summary>
	/// Plays only on the given segments (and the transition), all of one difficulty, in short
	/// regions: forest, cave, then forest again.
	/// </summary>
	public static void UseSegments(params string[] ids)
	{
		Main.IsUseLocalConfig = false;
		Configurations.Init(new ConfigurationsStruct
		{
			Segments = new SegmentConfiguraionStruct
			{
				Segments = Configurations.Segments.Where(s => ids.Contains(s.Id) || s.Id == "TransitionSegment")
					.Select(s => { if (s.DifficultyLevel > 0) s.DifficultyLevel = 0; return s; }).ToArray()
			},
			Regions = new RegionConfigurationStruct
			{
				Regions = new[] { "forest", "cave", "forest" }.Select(theme => new RegionDataStruct { Themes = new[] { theme }, Segments = 3, SegmentDifficultyRatio = new[] { 1 } }).ToArray()
			},
			Constants = Configurations.Constants,
		});
	}

	public static RunnerController Play()
	{
		Click("MainMenu/BtnPlay");
		Engine.Step(2);
		Xunit.Assert.Empty(Engine.Exceptions);
		return Main.CurrentGame.PlayerRunner;
	}

	public static Transform Find(string path)
	{
		var parts = path.Split('/', 2);
		var root = Engine.Roots().First(r => r.activeSelf && (r.name == parts[0] || r.name == parts[0] + "(Clone)"));
		return parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
	}

	public static void Click(string path)
	{
		Find(path).GetComponent<Button>().onClick.Invoke();
		Engine.Step();
	}

	public static string Text(string path) => Find(path).GetComponent<Text>().text;

	public static bool Has(string rootName) => Engine.Roots().Any(r => r.activeInHierarchy && r.name == rootName + "(Clone)");

	/// <summary>
	/// What the action prints.
	/// </summary>
	public static string Output(Action action)
	{
		var old = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(old);
		}
		return output.ToString();
	}

	/// <summary>
	/// Steps until the condition holds, at most the given seconds; true when it held.
	/// </summary>
	public static bool StepUntil(Func<bool> condition, float seconds = 30)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (condition())
				return true;
			Engine.Step();
		}
		return condition();
	}
}
