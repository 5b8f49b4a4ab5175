using System.Collections.Generic;
using System.Linq;
using Script.Data.Types;
using UnityEngine;

/// <summary>
/// A terrain heightmap as SegmentHeightmap writes it (config/terrains/{id}): width#height#columns,
/// each column the rows, counted from the top, where opacity flips, so that pairs of rows are the
/// opaque spans of that column.
/// </summary>
public class SegmentTerrain
{
    private static readonly Dictionary<string, SegmentTerrain> terrains = new Dictionary<string, SegmentTerrain>();

    public string id;
    public int width;
    public int height;
    public bool isContainHole;
    private int[][] columns;

    /// <summary>
    /// Throws for an id that has no heightmap.
    /// </summary>
    public static SegmentTerrain Get(string id)
    {
        SegmentTerrain terrain;
        if (!terrains.TryGetValue(id, out terrain))
        {
            var asset = Resources.Load<TextAsset>("config/terrains/" + id);
            if (asset == null)
            {
                throw new KeyNotFoundException("No terrain " + id);
            }
            terrain = Parse(id, asset.text);
            terrains[id] = terrain;
        }
        return terrain;
    }

    public static SegmentTerrain[] GetAll()
    {
        return Resources.LoadAll<TextAsset>("config/terrains").Select(asset => Get(asset.name)).ToArray();
    }

    private static SegmentTerrain Parse(string id, string text)
    {
        var parts = text.Trim().Split('#');
        var terrain = new SegmentTerrain { id = id, width = int.Parse(parts[0]), height = int.Parse(parts[1]) };
        var data = parts.Length > 2 ? parts[2].Split(';') : new string[0];
        terrain.columns = Enumerable.Range(0, terrain.width).Select(x => x < data.Length
            ? data[x].Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray()
            : new int[0]).ToArray();
        terrain.isContainHole = Enumerable.Range(0, terrain.width).Any(x => terrain.GetYAtX(x, SurfaceType.BOTTOM) == -1);
        return terrain;
    }

    /// <summary>
    /// top: the lower edge of the span that starts at row 0; bottom: the upper edge of the span that
    /// ends at the height; top_middle and bottom_middle: the upper and lower edge of the first span
    /// touching neither. -1 where there is none or x is outside the terrain.
    /// </summary>
    public float GetYAtX(float x, string surface)
    {
        if (x < 0 || x >= width)
        {
            return -1;
        }
        var column = columns[(int)x];
        for (int i = 0; i + 1 < column.Length; i += 2)
        {
            int start = column[i], end = column[i + 1];
            switch (surface)
            {
                case SurfaceType.TOP:
                    return start == 0 ? end : -1;
                case SurfaceType.BOTTOM:
                    if (end == height)
                    {
                        return start;
                    }
                    break;
                case SurfaceType.TOP_MIDDLE:
                case SurfaceType.BOTTOM_MIDDLE:
                    if (start > 0 && end < height)
                    {
                        return surface == SurfaceType.TOP_MIDDLE ? start : end;
                    }
                    break;
            }
        }
        return -1;
    }
}
