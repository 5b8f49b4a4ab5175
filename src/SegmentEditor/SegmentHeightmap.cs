/*
 * Turns each child sprite's texture into a column-wise list of solid/empty boundaries and writes
 * it as a text file under Assets/Resources/config/terrains. For each column, GetData scans alpha
 * from near the top downward and records where opacity changes, measured in rows from the top.
 * ToString then packs all columns into a single width#height# string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace SegmentEditor
{
public class SegmentHeightmap : MonoBehaviour
{
    /// <summary>
    /// Writes one file per child, named after that child, and overwrites any existing file; when
    /// isActiveOnly is set, inactive children are skipped.
    /// </summary>
    public void Publish(bool isActiveOnly)
    {
        foreach (Transform heightmap in transform)
        {
            if(isActiveOnly && !heightmap.gameObject.activeSelf)
            {
                continue;
            }

            var spriteRenderer = heightmap.GetComponent<SpriteRenderer>();
            if (spriteRenderer == null || spriteRenderer.sprite == null)
            {
                Debug.Log($"Failed {heightmap.name}");
                continue;
            }

            var texture = spriteRenderer.sprite.texture;

            var str = GetData(texture);
            var path = GetPath(spriteRenderer.name);
        
            StreamWriter writer = File.CreateText(path);
            writer.WriteLine(str);
            writer.Close();
            
            Debug.Log($"Success {path} {texture.width}-{texture.height}");
        }
    }

    private string GetData(Texture2D texture)
    {
        var width = texture.width;
        var height = texture.height;

        int[][] matrix = new int[texture.width][];

        // Pixels with alpha >= 0.5 count as solid. The list holds boundaries from the top that
        // alternate between solid start and solid end; a column that starts solid opens with 0 and
        // one still solid at the bottom closes with height.
        for (int x = 0; x < width; x++)
        {
            var list = new List<int>();
            bool isOpaque = texture.GetPixel(x, height - 10).a >= .5f;

            if (isOpaque)
            {
                list.Add(0);
            }

            // Scanning starts ten rows below the top and stops before row 0, so those rows are
            // never sampled.
            for (int y = height - 10; y > 0; y--)
            {
                var pixelColor = texture.GetPixel(x, y);
                bool isPixelOpaque = pixelColor.a >= .5f;

                if (isOpaque != isPixelOpaque)
                {
                    // Because GetPixel counts y from the bottom, height - 1 - y is the top-down
                    // row of the first solid pixel. For example, with height 100 and solid
                    // starting at y 50, the value is 49; if that column stays solid to the end it
                    // yields [49,100].
                    if (isPixelOpaque)
                    {
                        list.Add(height - 1 - y);
                    }
                    else
                    {
                        // A change to empty at y gives height - y. For example, with height 100
                        // and solid ending at y 30, the value is 70.
                        list.Add(height - y);
                    }
                }

                isOpaque = isPixelOpaque;
            }

            if (isOpaque)
            {
                list.Add(texture.height);
            }

            matrix[x] = list.ToArray();
        }
        return ToString(matrix, width, height);
    }

    private string GetPath(string fileName)
    {
        // An empty or null name falls back to "Empty.txt".
        if (fileName == null || !fileName.Any())
        {
            fileName = "Empty";
        }
        
        return $"Assets/Resources/config/terrains/{fileName}.txt";
    }
    
    private string ToString(int[][] matrix, int width, int height)
    {
        var sb = new StringBuilder();

        sb.Append(width);
        sb.Append("#");
        sb.Append(height);
        sb.Append("#");
        
        sb.Append(string.Join(";",
                matrix.Select(column => 
                    string.Join(",", column.Select(dot => dot.ToString()).ToArray())).ToArray())
                    );
        
        // Columns are joined with ";" and their values with ","; the trim removes the leading or
        // trailing separators left by empty first or last columns.
        return sb.ToString().Trim(';');
    }
}
}
