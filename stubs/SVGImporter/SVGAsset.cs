// Stand-in for the SVG importer's SVGAsset: read from an .svg file, its mesh has the size the file declares.
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

namespace SVGImporter
{
	public class SVGAsset : ScriptableObject
	{
		public Mesh mesh { get; private set; }

		public override void LoadFromFile(string path)
		{
			var root = XDocument.Load(path).Root;
			float Size(string attribute) => float.Parse(((string)root.Attribute(attribute) ?? "0").Replace("px", ""), CultureInfo.InvariantCulture);
			mesh = new Mesh { name = name, bounds = new Bounds(Vector3.zero, new Vector3(Size("width"), Size("height"), 0)) };
		}
	}
}
