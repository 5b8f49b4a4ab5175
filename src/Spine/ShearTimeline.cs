/*
 * Animates a bone's shear over time from the flat keyframe layout it inherits from
 * TranslateTimeline. Unlike scale, each keyed value is an offset added to the setup shear. Before
 * the first key nothing changes. After it the last key is held. Between keys the interpolated
 * value is blended into the current shear by alpha.
 */
namespace Spine {
	public class ShearTimeline : TranslateTimeline {
		public ShearTimeline (int frameCount)
			: base(frameCount) {
		}

		override public void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			var frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			var bones = skeleton.bones;
			var bone = bones.Items[this.boneIndex];
			if (time >= frames[frames.Length - ENTRIES]) { // Time is after last frame.
				// Holds the last key's values as offsets from the setup shear and moves the
				// current shear toward them by alpha.
				bone.shearX += (bone.data.shearX + frames[frames.Length + PREV_X] - bone.shearX) * alpha;
				bone.shearY += (bone.data.shearY + frames[frames.Length + PREV_Y] - bone.shearY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			var frame = Animation.binarySearch(frames, time, ENTRIES);
			var prevX = frames[frame + PREV_X];
			var prevY = frames[frame + PREV_Y];
			var frameTime = frames[frame];
			var percent = GetCurvePercent(frame / ENTRIES - 1, 1 - (time - frameTime) / (frames[frame + PREV_TIME] - frameTime));

			// Lerps between the surrounding keys by percent and adds the result to the setup
			// shear; alpha 1 sets it outright and alpha 0 leaves it unchanged.
			bone.shearX += (bone.data.shearX + (prevX + (frames[frame + X] - prevX) * percent) - bone.shearX) * alpha;
			bone.shearY += (bone.data.shearY + (prevY + (frames[frame + Y] - prevY) * percent) - bone.shearY) * alpha;
		}
	}
}
