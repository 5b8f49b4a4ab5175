/*
 * Animates a bone's scale over time. Keyframes are stored in TranslateTimeline's flat frames
 * layout, and each keyed value is a multiplier applied to the bone's setup scale. Before the first
 * key nothing changes. After the last key that key is held. Between keys the value is interpolated
 * along the curve, and alpha blends the result into the current scale.
 */
namespace Spine {
	public class ScaleTimeline : TranslateTimeline {
		public ScaleTimeline (int frameCount)
			: base(frameCount) {
		}

		override public void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			var frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			var bones = skeleton.bones;
			var bone = bones.Items[this.boneIndex];
			if (time >= frames[frames.Length - ENTRIES]) { // Time is after last frame.
				// Holds the last key's values as multipliers of the setup scale and moves the
				// current scale toward them by alpha.
				bone.scaleX += (bone.data.scaleX * frames[frames.Length + PREV_X] - bone.scaleX) * alpha;
				bone.scaleY += (bone.data.scaleY * frames[frames.Length + PREV_Y] - bone.scaleY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			var frame = Animation.binarySearch(frames, time, ENTRIES);
			var prevX = frames[frame + PREV_X];
			var prevY = frames[frame + PREV_Y];
			var frameTime = frames[frame];
			var percent = GetCurvePercent(frame / ENTRIES - 1, 1 - (time - frameTime) / (frames[frame + PREV_TIME] - frameTime));

			// Lerps between the surrounding keys by percent and scales the setup scale by the
			// result; alpha 1 sets the value outright and alpha 0 leaves it unchanged.
			bone.scaleX += (bone.data.scaleX * (prevX + (frames[frame + X] - prevX) * percent) - bone.scaleX) * alpha;
			bone.scaleY += (bone.data.scaleY * (prevY + (frames[frame + Y] - prevY) * percent) - bone.scaleY) * alpha;
		}
	}
}
