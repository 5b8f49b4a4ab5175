namespace Script.Data.Structs
{
	/// <summary>
	/// Where an item stands: its segment's start, its x inside the segment, its terrain row (y grows
	/// downward from the ceiling) and the surface it stands on, empty for floating items.
	/// </summary>
	[System.Serializable]
	public struct SurfaceStruct
	{
		public float segmentX;
		public float x;
		public float y;
		public string path;
	}
}
