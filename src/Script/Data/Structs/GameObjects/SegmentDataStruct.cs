/*
 * One configured segment with its terrain id, difficulty, hotspots and variants; Terrain looks the
 * terrain up through SegmentTerrain.Get.
 */
namespace Script.Data.Structs.GameObjects
{
	[System.Serializable]
	public struct SegmentDataStruct
	{
		public string Id;
		public string TerrainId;
		public int DifficultyLevel;
		public bool IsRocketable;
		public string[] Couples;
		public HotSpotStruct[] HotSpots;
		public HotspotVariantStruct[] Variants;

		public SegmentTerrain Terrain => SegmentTerrain.Get(TerrainId);
	}
}
