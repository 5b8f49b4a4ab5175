// Stand-in for the Spine runtime types that src/Spine derives from and uses (timelines, the frame
// search, skeletons and bones), and for Spine.Unity.SkeletonAnimation: an AnimationState that takes the
// animations set on its tracks (nothing here plays them) and a skeleton whose bones are named in the prefab.
using System.Linq;

namespace Spine
{
	public class ExposedList<T>
	{
		public T[] Items = new T[0];
		public int Count => Items.Length;
		public void Add(T item) => Items = Items.Append(item).ToArray();
	}

	public class Event { }

	public class BoneData
	{
		public string name;
		public float rotation, scaleX = 1, scaleY = 1, shearX, shearY;
		public BoneData(string name) { this.name = name; }
	}

	public class Bone
	{
		public readonly BoneData data;
		public float scaleX, scaleY, shearX, shearY;
		public Bone(BoneData data)
		{
			this.data = data;
			scaleX = data.scaleX;
			scaleY = data.scaleY;
			shearX = data.shearX;
			shearY = data.shearY;
		}
	}

	public class SkeletonData
	{
		public readonly ExposedList<BoneData> Bones = new ExposedList<BoneData>();
		public BoneData FindBone(string name) => Bones.Items.FirstOrDefault(b => b.name == name);
	}

	public class Skeleton
	{
		public readonly ExposedList<Bone> bones = new ExposedList<Bone>();
		public SkeletonData Data { get; }
		public Skeleton(SkeletonData data)
		{
			Data = data;
			foreach (var boneData in data.Bones.Items)
				bones.Add(new Bone(boneData));
		}
	}

	public class Animation
	{
		// The index of the first frame whose time is past target; frames are step values apart.
		internal static int binarySearch(float[] values, float target, int step)
		{
			int low = 0, high = values.Length / step - 1;
			while (low < high)
			{
				int mid = (low + high) / 2;
				if (values[mid * step] <= target)
					low = mid + 1;
				else
					high = mid;
			}
			return low * step;
		}
	}

	public abstract class CurveTimeline
	{
		protected CurveTimeline(int frameCount) { }

		// Linear between two frames: the share of the way from the earlier to the later key.
		public float GetCurvePercent(int frameIndex, float percent) => percent < 0 ? 0 : percent > 1 ? 1 : percent;

		public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);
	}

	// Frames are triples of time, X and Y.
	public abstract class TranslateTimeline : CurveTimeline
	{
		public const int ENTRIES = 3;
		protected const int PREV_TIME = -3, PREV_X = -2, PREV_Y = -1, X = 1, Y = 2;
		public int boneIndex;
		public float[] frames;

		protected TranslateTimeline(int frameCount) : base(frameCount)
		{
			frames = new float[frameCount * ENTRIES];
		}
	}
}

namespace Spine.Unity
{
	public class AnimationState
	{
		public void SetAnimation(int trackIndex, string animationName, bool loop) { }

		public void AddAnimation(int trackIndex, string animationName, bool loop, float delay) { }

		public void ClearTracks() { }
	}

	public class SkeletonAnimation : UnityEngine.MonoBehaviour
	{
		public string[] boneNames = new string[0];
		Skeleton skeleton;

		public AnimationState state { get; } = new AnimationState();

		public Skeleton Skeleton
		{
			get
			{
				if (skeleton == null)
				{
					var data = new SkeletonData();
					foreach (var name in boneNames)
						data.Bones.Add(new BoneData(name));
					skeleton = new Skeleton(data);
				}
				return skeleton;
			}
		}
	}
}
