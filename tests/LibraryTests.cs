/*
 * Checks bundled library code in isolation: Spine scale and shear timelines on a two-bone
 * skeleton, SVG matrix decomposition, setters that report whether anything changed, delegate
 * registration lookup and array filling. Each fact builds its own data, so none depends on another
 * fact or on the game scene.
 */
using System;
using Spine;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	// The timeline moves the second bone; the first keeps its setup pose.
	static Bone Apply(TranslateTimeline timeline, float time, float alpha = 1)
	{
		var data = new SkeletonData();
		data.Bones.Add(new BoneData("root"));
		data.Bones.Add(new BoneData("torso") { scaleX = 0.5f, scaleY = 2f, shearX = 10f, shearY = -10f });
		var skeleton = new Skeleton(data);
		// Index 1 is the torso.
		timeline.boneIndex = 1;
		timeline.Apply(skeleton, 0, time, null, alpha);
		Assert.Equal((1f, 1f, 0f, 0f), (skeleton.bones.Items[0].scaleX, skeleton.bones.Items[0].scaleY, skeleton.bones.Items[0].shearX, skeleton.bones.Items[0].shearY));
		return skeleton.bones.Items[1];
	}

	// Keys: at 1 s (2, 4), at 2 s (4, 8), at 3 s (6, 3).
	static readonly float[] frames = { 1, 2, 4, 2, 4, 8, 3, 6, 3 };

	[Fact]
	public void ScaleTimelineMultipliesTheSetupPoseByItsKeys()
	{
		var timeline = new ScaleTimeline(3) { frames = frames };
		var before = Apply(timeline, 0.5f);
		// Before the first key the setup pose stays untouched.
		Assert.Equal((0.5f, 2f), (before.scaleX, before.scaleY));
		var between = Apply(timeline, 2.5f);
		// At 2.5 s, halfway between (4, 8) and (6, 3), the key value is (5, 5.5). Multiplied by
		// the setup scale (0.5, 2), that gives (2.5, 11).
		Assert.Equal((2.5f, 11f), (between.scaleX, between.scaleY));
		var after = Apply(timeline, 3f);
		Assert.Equal((3f, 6f), (after.scaleX, after.scaleY));
		var half = Apply(timeline, 3f, 0.5f);
		// With alpha 0.5 the result moves halfway from the setup pose to the full pose: 0.5 + (3 -
		// 0.5) / 2 = 1.75 and 2 + (6 - 2) / 2 = 4.
		Assert.Equal((1.75f, 4f), (half.scaleX, half.scaleY));
	}

	[Fact]
	public void ShearTimelineAddsItsKeysToTheSetupPose()
	{
		var timeline = new ShearTimeline(3) { frames = frames };
		var before = Apply(timeline, 0.5f);
		Assert.Equal((10f, -10f), (before.shearX, before.shearY));
		var between = Apply(timeline, 2.5f);
		// Shear adds instead of multiplying: (5, 5.5) + (10, -10) = (15, -4.5).
		Assert.Equal((15f, -4.5f), (between.shearX, between.shearY));
		var after = Apply(timeline, 3f);
		Assert.Equal((16f, -7f), (after.shearX, after.shearY));
		var half = Apply(timeline, 3f, 0.5f);
		// Halfway from (10, -10) to (16, -7) gives (13, -8.5).
		Assert.Equal((13f, -8.5f), (half.shearX, half.shearY));
	}

	[Fact]
	public void TransformMatrixDecomposesBackToPositionRotationAndScale()
	{
		var transform = new SVGTransform2D(new Vector2(3, 4), 30, new Vector2(2, 3));
		var matrix = transform.matrix;
		// The translation lands in the last column of the matrix.
		Assert.Equal(3f, matrix[0, 3]);
		Assert.Equal(4f, matrix[1, 3]);
		var back = SVGTransform2D.DecomposeMatrix(matrix);
		Assert.Equal(3f, back.position.x, 4);
		Assert.Equal(4f, back.position.y, 4);
		Assert.Equal(30f, back.rotation, 3);
		Assert.Equal(2f, back.scale.x, 4);
		Assert.Equal(3f, back.scale.y, 4);

		var turned = SVGTransform2D.DecomposeMatrix(new SVGTransform2D(Vector2.zero, -90, Vector2.one).matrix);
		// A rotation of -90 comes back as 270, in the range from 0 up to 360.
		Assert.Equal(270f, turned.rotation, 3);
	}

	[Fact]
	public void PropertySettersAssignOnlyRealChanges()
	{
		var color = Color.red;
		// Color.red equals (1, 0, 0) with alpha 1, so nothing changes; only a different alpha
		// counts.
		Assert.False(SVGPropertyUtility.SetColor(ref color, new Color(1, 0, 0)));
		Assert.True(SVGPropertyUtility.SetColor(ref color, new Color(1, 0, 0, 0.5f)));
		Assert.Equal(0.5f, color.a);

		var number = 3;
		Assert.False(SVGPropertyUtility.SetStruct(ref number, 3));
		Assert.True(SVGPropertyUtility.SetStruct(ref number, 4));
		Assert.Equal(4, number);

		string text = null;
		// Null replacing null is no change, while null replacing a string is one.
		Assert.False(SVGPropertyUtility.SetClass(ref text, null));
		Assert.True(SVGPropertyUtility.SetClass(ref text, "a"));
		Assert.False(SVGPropertyUtility.SetClass(ref text, "a"));
		Assert.True(SVGPropertyUtility.SetClass(ref text, null));
		Assert.Null(text);
	}

	class Listener
	{
		public void On() { }
		public void On(int value) { }
		public void Other() { }
	}

	[Fact]
	public void DelegateIsRegisteredMatchesTheSameMethodOnTheSameObject()
	{
		var listener = new Listener();
		Action source = listener.On;
		source += listener.Other;
		// On is found even though the source also holds Other, but the same method on another
		// instance is not. A null source or a null candidate never matches.
		Assert.True(SVGDeleagate.IsRegistered(source, new Action(listener.On)));
		Assert.False(SVGDeleagate.IsRegistered(source, new Action(new Listener().On)));
		Assert.False(SVGDeleagate.IsRegistered(null, new Action(listener.On)));

		Action<int> withArgument = listener.On;
		Assert.True(SVGDeleagate.IsRegistered(withArgument, new Action<int>(listener.On)));
		Assert.False(SVGDeleagate.IsRegistered<int>(withArgument, null));
	}

	[Fact]
	public void PreinitializedArrayHoldsTheValueInEverySlot()
	{
		Assert.Equal(new[] { 7, 7, 7 }, SVGArrayUtils.CreatePreinitializedArray(7, 3));
		// A length of 0 gives an empty array.
		Assert.Empty(SVGArrayUtils.CreatePreinitializedArray("a", 0));
	}
}
