namespace Script.Data.Structs.GameObjects
{
	/// <summary>
	/// Segments is how many segments the region hands out before its transition; the ratio weighs
	/// each difficulty level by its index.
	/// </summary>
	[System.Serializable]
	public struct RegionDataStruct
	{
		public string[] Themes;
		public int Segments;
		public int[] SegmentDifficultyRatio;
	}
}
