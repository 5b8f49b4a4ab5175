namespace Script.Data.Structs.GameObjects
{
	/// <summary>
	/// Type names a HotspotEditorType; an empty Surfaces list allows every surface.
	/// </summary>
	[System.Serializable]
	public struct GameObjectStruct
	{
		public string[] Surfaces;
		public string Type;
	}
}
