/*
 * Drives the segment editor and heightmap tools against a copy of the project's Assets folder. The
 * constructor copies every asset into a unique temporary folder, makes it the current directory
 * and turns on editor mode. It then instantiates the SegmentEditor prefab and loads the published
 * segments as its children. Dispose moves back and deletes the copy. The published JSON, terrain
 * text and image paths are all relative, so every read and write after the switch lands in the
 * copy. Facts edit segments through the editor's components, then compare what Publish writes, or
 * what the game loads and plays, with the shipped data.
 */
using System;
using System.IO;
using System.Linq;
using SegmentEditor;
using Script.Data;
using Script.Data.Structs;
using Script.Data.Types;
using Script.SegmentEditor;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

/// <summary>
/// The level designer's tools, in a temporary copy of the project so that nothing shipped is overwritten.
/// </summary>
public class EditorTests : IDisposable
{
	/// <summary>
	/// Captured before the constructor changes the current directory; Dispose and the copy's
	/// relative paths depend on it.
	/// </summary>
	readonly string home = Environment.CurrentDirectory;
	/// <summary>
	/// A new GUID per instance keeps facts from sharing or deleting each other's files.
	/// </summary>
	readonly string project = Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString());
	/// <summary>
	/// Relative and without extension: Published adds an optional number and .json, and the path
	/// resolves against whichever directory is current.
	/// </summary>
	const string SegmentsFile = "Assets/Resources/config/segments/SegmentsConfigObject";
	readonly SegmentEditorScript editor;

	public EditorTests()
	{
		// NewProgress sets Application.isEditor to false, so it must run before the line that
		// turns editor mode on.
		TestScene.NewProgress();
		foreach (var file in Directory.GetFiles(Path.Combine(home, "Assets"), "*", SearchOption.AllDirectories))
		{
			// Keeping each path relative to the old directory recreates the Assets tree under the
			// temporary folder.
			var copy = Path.Combine(project, Path.GetRelativePath(home, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		Environment.CurrentDirectory = project;
		Application.isEditor = true;
		editor = UnityEngine.Object.Instantiate(Resources.Load<SegmentEditorScript>("prefabs/Editor/SegmentEditor"));
		editor.name = "SegmentEditor";
		// LoadJson gives the editor one inactive child per published segment, named by segment id,
		// which Segment and the first fact rely on.
		editor.LoadJson();
	}

	public void Dispose()
	{
		Environment.CurrentDirectory = home;
		Directory.Delete(project, true);
	}

	/// <summary>
	/// Published("1") reads SegmentsConfigObject1.json; the default reads the main file.
	/// </summary>
	static SegmentConfiguraionStruct Published(string suffix = "") => JsonUtility.FromJson<SegmentConfiguraionStruct>(File.ReadAllText(SegmentsFile + suffix + ".json"));

	SegmentEditorSingle Segment(string id) => editor.transform.Find(id).GetComponent<SegmentEditorSingle>();

	[Fact]
	public void LoadedSegmentsPublishBackAsTheyWereWithTheirEdits()
	{
		var original = Published();
		Assert.Equal(original.Segments.Length, editor.transform.childCount);
		Assert.All(editor.transform.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));

		// Editor positions use negative y for the data's Y, so a new rocket at -864 publishes as Y
		// 864 on the bottom surface.
		var rocket = Segment("SegmentEasy1").AddHotspot(HotspotEditorType.ROCKET);
		Assert.Equal(-864f, rocket.transform.position.y);
		// With the batch settings left as loaded, the coin batch adds five gems at X 0 to 240, 60
		// apart. Together with the rocket, that makes the six extra hotspots checked below.
		Segment("SegmentEasy1").AddCoinBatch();
		// With override on, Publish rewrites the main file instead of writing a numbered one.
		editor.isOverride = true;
		editor.Publish();
		var published = Published();
		// Every untouched segment must come back as exactly the same JSON.
		foreach (var segment in original.Segments.Where(s => s.Id != "SegmentEasy1"))
			Assert.Equal(JsonUtility.ToJson(segment), JsonUtility.ToJson(published.Segments.Single(p => p.Id == segment.Id)));
		var easy1 = published.Segments.Single(s => s.Id == "SegmentEasy1");
		Assert.Equal(original.Segments.Single(s => s.Id == "SegmentEasy1").HotSpots.Length + 6, easy1.HotSpots.Length);
		Assert.Contains(easy1.HotSpots, h => h.Id == "rocket" && h.Y == 864 && h.GameObjects[0].Surfaces.SequenceEqual(new[] { "bottom" }));
		Assert.Equal(new[] { 0, 60, 120, 180, 240 }, easy1.HotSpots.Where(h => h.Id == "gem").Select(h => h.X));

		Segment("SegmentEasy3").AddHotspot(HotspotEditorType.JELLY);
		Segment("SegmentEasy2").AddHotspot(HotspotEditorType.FIRE);
		// Publishing a single segment updates only its own entry, so the jelly added to
		// SegmentEasy3 above stays unpublished.
		Segment("SegmentEasy2").Publish();
		var again = Published();
		Assert.Equal(published.Segments.Single(s => s.Id == "SegmentEasy3").HotSpots.Length, again.Segments.Single(s => s.Id == "SegmentEasy3").HotSpots.Length);
		Assert.Contains(again.Segments.Single(s => s.Id == "SegmentEasy2").HotSpots, h => h.Id == "fire");

		editor.AddSegment();
		Assert.Equal(original.Segments.Length + 1, editor.transform.childCount);
	}

	[Fact]
	public void PublishingWithoutOverrideWritesANumberedFileOfTheChosenSegments()
	{
		var before = File.ReadAllText(SegmentsFile + ".json");
		// Without override the main file stays unchanged. The first write goes to the file
		// numbered 1, holding every child, and the next goes to 2.
		editor.Publish();
		Assert.Equal(before, File.ReadAllText(SegmentsFile + ".json"));
		Assert.Equal(editor.transform.childCount, Published("1").Segments.Length);

		editor.isPublishAll = false;
		Segment("SegmentEasy1").isPublish = false;
		// TransitionSegment is written even with isPublish off, so only SegmentEasy1 drops out and
		// the count is one below the child count.
		Segment("TransitionSegment").isPublish = false;
		editor.Publish();
		var ids = Published("2").Segments.Select(s => s.Id).ToList();
		Assert.DoesNotContain("SegmentEasy1", ids);
		Assert.Contains("TransitionSegment", ids);
		Assert.Equal(editor.transform.childCount - 1, ids.Count);
	}

	[Fact]
	public void VariantsFlaggedAsTestsAreExportedAloneOutsidePublishing()
	{
		var segment = Segment("SegmentMedium1");
		Assert.Equal(new[] { "jelly", "ice" }, segment.GetData().Variants.Select(v => v.id));
		var variant = segment.AddVariant();
		variant.name = "test";
		// A variant flagged as a test makes GetData export that variant alone, while Publish below
		// still writes every variant.
		variant.isTest = true;
		variant.AddHotspot(HotspotEditorType.FIRE_BEAST);
		// An amount of 2 makes the batch add two gems, so the variant's three hotspots are the
		// fire beast and those gems.
		variant.coinsBatch.amount = 2;
		variant.coinsBatch.distanceX = 50;
		variant.AddCoinBatch();

		var data = segment.GetData();
		Assert.Equal("test", data.Variants.Single().id);
		Assert.Equal(3, data.Variants.Single().hotspots.Length);
		Assert.Equal(3, data.HotSpots.Length);

		editor.isOverride = true;
		editor.Publish();
		Assert.Equal(new[] { "jelly", "ice", "test" }, Published().Segments.Single(s => s.Id == "SegmentMedium1").Variants.Select(v => v.id));
	}

	[Fact]
	public void HotspotsMoveToSurfacesTheMiddleAndTheClosestSurface()
	{
		var segment = Segment("SegmentMedium1");
		var beast = segment.AddHotspot(HotspotEditorType.ICE_BEAST);
		beast.transform.position = new Vector3(150, 0);
		// At x = 150 the top surface is at 160, so the beast moves to y = -160 and its sprite
		// flips to hang from the ceiling.
		beast.SendToSurface(SurfaceType.TOP);
		Assert.Equal(-160f, beast.transform.position.y);
		Assert.True(beast.GetComponent<SpriteRenderer>().flipY);
		Assert.Equal(new[] { "top" }, beast.GetData().GameObjects[0].Surfaces);

		// The middle is halfway between middle-top 480 and middle-bottom 544, so y = -512, and a
		// hotspot in the middle lists no surface.
		beast.SendToMiddle();
		Assert.Equal(-512f, beast.transform.position.y);
		Assert.Empty(beast.GetData().GameObjects[0].Surfaces);

		beast.transform.position = new Vector3(150, -600);
		Assert.Contains("x=150, y=600, top=160, bottom=864, middleTop=480, middleBottom=544", TestScene.Output(beast.PrintPosition));
		// From y 600, the surfaces at 160, 864, 480 and 544 lie 440, 264, 120 and 56 away. The
		// beast therefore snaps to 544, published as bottom_middle.
		beast.SnapToClosest();
		Assert.Equal(-544f, beast.transform.position.y);
		Assert.Equal(new[] { "bottom_middle" }, beast.GetData().GameObjects[0].Surfaces);

		// A hotspot rebuilt from another's data must serialise to identical JSON.
		var copy = segment.AddHotspotFromData(beast.GetData());
		Assert.Equal(JsonUtility.ToJson(beast.GetData()), JsonUtility.ToJson(copy.GetData()));

		var group = new GameObject("Group").AddComponent<HotspotEditorGroup>();
		group.transform.SetParent(segment.transform);
		beast.transform.SetParent(group.transform);
		copy.transform.SetParent(group.transform);
		var count = segment.GetData().HotSpots.Length;
		// Disbanding reparents the members to the segment and destroys the group. The hotspot
		// count is the same before and after, so grouped hotspots already count as the segment's.
		// Unity's == reports a destroyed object as equal to null.
		group.Disband();
		Assert.True(group == null);
		Assert.Same(segment.transform, beast.transform.parent);
		Assert.Equal(count, segment.GetData().HotSpots.Length);
	}

	[Fact]
	public void GizmosShowSurfacesRocketLinesGroupColoursAndTheTerrainPreview()
	{
		var segment = Segment("SegmentMedium1");
		// Engine.Call invokes the named message method; drawing gizmos builds the terrain preview
		// mesh, here 400 by 1024.
		Engine.Call(segment, "OnDrawGizmos");
		Assert.Equal(new Vector3(400, 1024, 0), segment.GetComponent<MeshFilter>().mesh.bounds.size);

		var rocket = segment.AddHotspot(HotspotEditorType.ROCKET);
		rocket.transform.position = new Vector3(300, -400);
		// Clearing the log keeps only what this call draws. Each entry is compared only up to its
		// colour, which starts at " RGBA".
		Gizmos.drawn.Clear();
		Engine.Call(rocket, "OnDrawGizmosSelected");
		Assert.Equal(new[] { "line (-3500, 0, 0) -> (-3500, -1024, 0)", "line (-1500, 0, 0) -> (-1500, -1024, 0)" }, Gizmos.drawn.Select(g => g.Substring(0, g.IndexOf(" RGBA"))));

		var beast = segment.AddHotspot(HotspotEditorType.FIRE_BEAST);
		beast.transform.position = new Vector3(150, -864);
		Gizmos.drawn.Clear();
		Engine.Call(beast, "OnDrawGizmosSelected");
		// A selected beast marks its own position with a sphere of radius 10.
		Assert.Contains(Gizmos.drawn, g => g.StartsWith("sphere (150, -864, 0) r=10"));

		var gem = segment.AddHotspot(HotspotEditorType.GEM);
		// Setting a group tints the sprite; only the green channel is compared with Color.green.
		gem.group = "2";
		Engine.Call(gem, "OnDrawGizmos");
		Assert.Equal(Color.green.g, gem.GetComponent<SpriteRenderer>().color.g);
	}

	[Fact]
	public void AHeightmapIsMadeFromASpriteAndReadBack()
	{
		// 20 by 100: ceiling rows 0-29, floor rows 70-99 except a hole in columns 10-14.
		var pixels = new byte[20 * 100 * 4];
		// Pixels are row-major RGBA, four bytes each. Only the alpha byte is set, so opacity alone
		// shapes the terrain.
		for (int row = 0; row < 100; row++)
			for (int x = 0; x < 20; x++)
				pixels[(row * 20 + x) * 4 + 3] = (byte)(row < 30 || (row >= 70 && (x < 10 || x >= 15)) ? 255 : 0);
		Directory.CreateDirectory("Assets/Resources/images/test");
		using (var file = File.Create("Assets/Resources/images/test/TestTerrain.png"))
			new ImageWriter().WritePng(pixels, 20, 100, ColorComponents.RedGreenBlueAlpha, file);

		var heightmap = new GameObject("SegmentHeightmap").AddComponent<SegmentHeightmap>();
		foreach (var name in new[] { "TestTerrain", "Skipped" })
		{
			var child = new GameObject(name).AddComponent<SpriteRenderer>();
			child.sprite = Resources.Load<Sprite>("images/test/TestTerrain");
			child.transform.SetParent(heightmap.transform);
		}
		heightmap.transform.Find("Skipped").gameObject.SetActive(false);
		// Publish(true) leaves out the inactive child, while Publish(false) below writes it too.
		heightmap.Publish(true);
		Assert.False(File.Exists("Assets/Resources/config/terrains/Skipped.txt"));

		var terrain = SegmentTerrain.Get("TestTerrain");
		Assert.Equal((20, 100), (terrain.width, terrain.height));
		// At column 5 the floor begins at row 70, which is the bottom height, and the top reads
		// 31.
		Assert.Equal((31f, 70f), (terrain.GetYAtX(5, SurfaceType.TOP), terrain.GetYAtX(5, SurfaceType.BOTTOM)));
		// Column 12 lies in the hole, so the floor gives -1 and the terrain reports a hole.
		Assert.Equal(-1f, terrain.GetYAtX(12, SurfaceType.BOTTOM));
		Assert.True(terrain.isContainHole);
		heightmap.Publish(false);
		Assert.True(File.Exists("Assets/Resources/config/terrains/Skipped.txt"));
	}

	[Fact]
	public void APlayTestRunsOnTheActiveEditorSegments()
	{
		Segment("SegmentEasy1").gameObject.SetActive(true);
		Segment("SegmentEasy3").gameObject.SetActive(true);
		// Starting in editor mode builds the configuration from the active editor segments plus
		// the transition, and the region below must never pick the transition.
		TestScene.Start();
		Assert.Equal(new[] { "SegmentEasy1", "SegmentEasy3", "TransitionSegment" }, Configurations.Segments.Select(s => s.Id).OrderBy(id => id));
		var region = new Region(0);
		for (int i = 0; i < 20; i++)
			Assert.NotEqual("TransitionSegment", region.GetNextSegmentData().Id);

		var runner = TestScene.Play();
		runner.isGodMode = true;
		// StepUntil counts 60 steps per second, so 120 steps are two seconds of god-mode play.
		// That is expected to carry the runner past x 1000 without leaving the Play state.
		Engine.Step(120);
		Assert.Equal(GameState.Play, Main.State);
		Assert.True(runner.transform.position.x > 1000);
	}
}
