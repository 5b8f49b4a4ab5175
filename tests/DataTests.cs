/*
 * Checks the game's data layer against the project's own configuration: terrain heights per
 * surface, segment and theme lists, powerup costs and unlock distances, saved progress, and how a
 * Region picks its next segment. xUnit builds a new instance for every fact, so the constructor
 * gives each one a fresh save folder, a new PlayerData and a configuration rebuilt from an empty
 * struct. NewProgress turns the local-config switch on, and with it that empty struct still yields
 * the project's segments, as the second fact checks. Only the last fact swaps in a hand-made
 * configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Script.Data;
using Script.Data.Structs;
using Script.Data.Structs.GameObjects;
using Script.Data.Types;
using Xunit;

public class DataTests
{
	public DataTests()
	{
		// NewProgress comes first because it resets the engine and points the save path at a new
		// folder, so no progress carries over from an earlier fact.
		TestScene.NewProgress();
		Main.playerData = new PlayerData();
		Configurations.Init(new ConfigurationsStruct());
	}

	[Fact]
	public void TerrainAnswersEachSurfaceAndNothingOutside()
	{
		var terrain = SegmentTerrain.Get("SegmentMedium1");
		// Results follow SurfaceType.ALL. Its four values at x = 150 match the top, bottom,
		// middle-top and middle-bottom heights that EditorTests prints for this terrain, and -1
		// stands for no surface there.
		Assert.Equal(new float[] { 160, 864, 480, 544 }, SurfaceType.ALL.Select(s => terrain.GetYAtX(150, s)));
		// At x = 50 only the ceiling and the floor exist, so both middle surfaces give -1.
		Assert.Equal(new float[] { 160, 864, -1, -1 }, SurfaceType.ALL.Select(s => terrain.GetYAtX(50, s)));
		Assert.Equal(-1, terrain.GetYAtX(-1, SurfaceType.BOTTOM));
		// Valid columns run from 0 to width - 1, so both -1 and width fall outside and give -1.
		Assert.Equal(-1, terrain.GetYAtX(terrain.width, SurfaceType.BOTTOM));
		Assert.False(terrain.isContainHole);

		var hole = SegmentTerrain.Get("SegmentEasy2");
		// SegmentEasy2 has a gap in its floor at x = 200, so only the first surface answers there
		// and the terrain reports a hole.
		Assert.Equal(new float[] { 160, -1, -1, -1 }, SurfaceType.ALL.Select(s => hole.GetYAtX(200, s)));
		Assert.True(hole.isContainHole);
		// An unknown id throws rather than returning null.
		Assert.Throws<KeyNotFoundException>(() => SegmentTerrain.Get("NoSuchTerrain"));
	}

	[Fact]
	public void LocalConfigurationFindsTheTransitionAndListsThemesOnce()
	{
		Assert.Equal("TransitionSegment", Configurations.transitionalSegment.Id);
		Assert.Equal(new[] { "forest", "cave" }, Configurations.Themes);
		Assert.All(Configurations.Segments, s => Assert.NotNull(s.Terrain));
	}

	[Fact]
	public void CostFollowsTheLevelAndIsZeroAtTheCap()
	{
		// Fresh progress leaves every powerup at level 0. The magnet costs 100 there, 500 at level
		// 2, and 0 at level 3, the highest level UpgradeStopsAtLevelThree allows.
		Assert.Equal(100, Configurations.GetPowerupCost(PowerupType.Magnet));
		LocalData.data.magnet.level = 2;
		Assert.Equal(500, Configurations.GetPowerupCost(PowerupType.Magnet));
		LocalData.data.magnet.level = 3;
		Assert.Equal(0, Configurations.GetPowerupCost(PowerupType.Magnet));
		Assert.Equal(300, Configurations.GetPowerupCost(PowerupType.ExtraLife));
	}

	[Fact]
	public void DistanceToUnlockIsWhatIsLeftAndNeverBelowZero()
	{
		// The result is the unlock distance minus TotalDistance. With 30 travelled, 70 is left, so
		// the magnet unlocks at 100; far past every threshold the value is clamped at 0.
		Main.playerData.TotalDistance = 30;
		Assert.Equal(70, Configurations.GetPowerupDistanceToUnlock(PowerupType.Magnet));
		Main.playerData.TotalDistance = 5000;
		Assert.Equal(0, Configurations.GetPowerupDistanceToUnlock(PowerupType.Platform));
		Assert.Equal(0, Configurations.GetPowerupDistanceToUnlock(PowerupType.ExtraLife));
	}

	[Fact]
	public void ProgressIsEmptyAtFirstAndComesBackAsSaved()
	{
		Assert.Empty(LocalData.data.highScores);
		Assert.Equal(0, LocalData.GetPowerupLevel(PowerupType.Drone));

		LocalData.data.didRateGame = true;
		LocalData.data.highScores.Add(42);
		LocalData.UpgradePowerup(PowerupType.Drone);
		// Only UpgradePowerup runs between the direct edits and this reload, so getting
		// didRateGame and the high score back relies on it saving the whole struct.
		LocalData.data = new LocalDataStruct();
		LocalData.LoadData();
		Assert.True(LocalData.data.didRateGame);
		Assert.Equal(new[] { 42 }, LocalData.data.highScores);
		Assert.Equal(1, LocalData.GetPowerupLevel(PowerupType.Drone));
	}

	[Fact]
	public void UpgradeStopsAtLevelThree()
	{
		for (int i = 0; i < 5; i++)
			LocalData.UpgradePowerup(PowerupType.Platform);
		Assert.Equal(3, LocalData.GetPowerupLevel(PowerupType.Platform));
		// Only Platform is at the cap, so the other powerups keep the answer false.
		Assert.False(LocalData.AreAllPowerupsMaxed());
	}

	[Fact]
	public void ReachedPowerupsAreAvailableAndUnlockableUntilShown()
	{
		Assert.Empty(LocalData.GetAvailablePowerups());
		// At 350 travelled, the magnet (unlocking at 100) and the power suit are reached.
		// Unlocking the magnet takes it off the unlockable list but keeps it available.
		Main.playerData.TotalDistance = 350;
		Assert.Equal(new[] { PowerupType.Magnet, PowerupType.PowerSuit }, LocalData.GetAvailablePowerups());
		Assert.Equal(new[] { PowerupType.Magnet, PowerupType.PowerSuit }, LocalData.GetUnlockablePowerups());
		LocalData.UnlockPowerup(PowerupType.Magnet);
		Assert.Equal(new[] { PowerupType.PowerSuit }, LocalData.GetUnlockablePowerups());
		Assert.Equal(2, LocalData.GetAvailablePowerups().Count);
	}

	[Fact]
	public void RegionNeverRepeatsTheLastSegment()
	{
		var region = new Region(1);
		var previous = region.GetNextSegmentData();
		for (int i = 0; i < 50; i++)
		{
			var next = region.GetNextSegmentData();
			// Fifty consecutive picks are compared pairwise, so any immediate repeat of a segment
			// id fails.
			Assert.NotEqual(previous.Id, next.Id);
			Assert.NotEqual(-1, next.DifficultyLevel);
			previous = next;
		}
	}

	[Fact]
	public void RegionAvoidsAHoleWhenAsked()
	{
		var region = new Region(0);
		for (int i = 0; i < 50; i++)
			Assert.False(region.GetNextSegmentData(1).Terrain.isContainHole);
	}

	[Fact]
	public void RegionFallsBackWhenEveryTerrainWasUsedLately()
	{
		// With the local-config switch off, Init keeps exactly the two segments given here, both
		// on the same terrain. The existing Constants are carried over so other lookups keep their
		// values.
		Main.IsUseLocalConfig = false;
		SegmentDataStruct Segment(string id, string terrain) => new SegmentDataStruct { Id = id, TerrainId = terrain };
		Configurations.Init(new ConfigurationsStruct
		{
			Segments = new SegmentConfiguraionStruct { Segments = new[] { Segment("A", "SegmentEasy1"), Segment("B", "SegmentEasy1") } },
			Regions = new RegionConfigurationStruct { Regions = new[] { new RegionDataStruct { Themes = new[] { "forest" }, Segments = 10, SegmentDifficultyRatio = new[] { 1 } } } },
			Constants = Configurations.Constants,
		});
		var region = new Region(0);
		var previous = region.GetNextSegmentData();
		for (int i = 0; i < 10; i++)
		{
			// The only terrain was used by the last pick: the history is cleared and the other segment comes.
			var next = region.GetNextSegmentData();
			Assert.Equal(previous.Id == "A" ? "B" : "A", next.Id);
			previous = next;
		}
	}
}
