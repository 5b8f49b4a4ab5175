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

        void Update()
        {
            current += Time.deltaTime;
            var shake = transform.localPosition;
            shake.x += oscillatorX.GetValue(current);
            shake.y += oscillatorY.GetValue(current);
            shake.z += oscillatorZ.GetValue(current);
            transform.localPosition = shake;
        }
    }
}
