/*
 * Adds a three-axis oscillation to the object's local position, with each axis driven by its own
 * oscillator over accumulated time.
 */
using Script.Utils;
using UnityEngine;

namespace Script.View
{
    public class Shake : MonoBehaviour
    {

        public Oscillator oscillatorX;
        public Oscillator oscillatorY;
        public Oscillator oscillatorZ;
        float current;
        Vector3 offset;

        void Update()
        {
            current += Time.deltaTime;
            // Removing last frame's offset keeps any other change to localPosition before the new
            // offset is added.
            var shake = transform.localPosition - offset;
            offset.x = oscillatorX.GetValue(current);
            offset.y = oscillatorY.GetValue(current);
            offset.z = oscillatorZ.GetValue(current);
            transform.localPosition = shake + offset;
        }
    }
}
