/*
 * Holds a serializable 2D pose (position, rotation in degrees about the z axis, and per-axis
 * scale) and converts it to a Unity Matrix4x4 or back. The constructors, Reset, TRS and
 * SetTransform write the fields directly, while the property setters assign only when the value
 * differs. DecomposeMatrix is the reverse path: it reads translation, rotation and scale out of a
 * matrix into a new instance.
 */
using System;
using UnityEngine;

namespace SVGImporter.Rendering
{
    [Serializable]
    public class SVGTransform2D : ICloneable
    {
        [SerializeField]
        protected Vector2 _position;

        [SerializeField]
        protected float _rotation;

        [SerializeField]
        protected Vector2 _scale = Vector2.one;

        public SVGTransform2D()
        {
            _position = Vector2.zero;
            _rotation = 0.0f;
            _scale = Vector2.one;
        }

        public SVGTransform2D(Vector2 position, float rotation, Vector2 scale)
        {
            _position = position;
            _rotation = rotation;
            _scale = scale;
        }

        /// <summary>
        /// If the source is null, SetTransform returns early and the field initialisers stay in
        /// place: zero position, zero rotation and unit scale.
        /// </summary>
        public SVGTransform2D(SVGTransform2D transform)
        {
            SetTransform(transform);
        }

        [HideInInspector]
        public Vector2 position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position == value)
                {
                    return;
                }
                _position = value;
            }
        }

        public float rotation
        {
            get
            {
                return _rotation;
            }
            set
            {
                if (_rotation == value)
                {
                    return;
                }
                _rotation = value;
            }
        }

        public Vector2 scale
        {
            get
            {
                return _scale;
            }
            set
            {
                if (_scale == value)
                {
                    return;
                }
                _scale = value;
            }
        }

        public Matrix4x4 matrix
        {
            get
            {
                // Translation z stays 0 and scale z stays 1, so the 2D pose becomes a flat 3D
                // matrix that rotates only about z.
                return Matrix4x4.TRS(new Vector3(_position.x, _position.y, 0.0f), Quaternion.Euler(0.0f, 0.0f, _rotation), new Vector3(_scale.x, _scale.y, 1.0f));
            }
        }        

        #region public functions

        /// <summary>
        /// Clone == to Unity creates a copy of a Transform
        /// </summary>
        public object Clone()
        {
            
            return new SVGTransform2D(_position, _rotation, _scale);
        }

        public void SetTransform(SVGTransform2D transform)
        {
            if (transform == null)
                return;
            _position = transform._position;
            _rotation = transform._rotation;
            _scale = transform._scale;
        }

        public void Reset()
        {
            _position = Vector2.zero;
            _rotation = 0.0f;
            _scale = Vector2.one;
        }

        public void TRS(Vector2 position, float rotation, Vector2 scale)
        {
            _position = position;
            _rotation = rotation;
            _scale = scale;
        }

        public bool Compare(SVGTransform2D transform)
        {
            if (transform == null)
                return false;
            // Position and scale use Unity's Vector2 equality, which tolerates tiny differences,
            // while rotation is compared as an exact float.
            return (_position == transform._position && _rotation == transform._rotation && _scale == transform._scale);
        }

        public static SVGTransform2D DecomposeMatrix(Matrix4x4 matrix)
        {
            var position = new Vector2(matrix[0, 3], matrix[1, 3]);
            // The third column is used as forward and the second as up, and only the z Euler angle
            // is kept, which Unity reports in the range 0 to 360.
            var rotation = Quaternion.LookRotation(new Vector3(matrix[0, 2], matrix[1, 2], matrix[2, 2]), new Vector3(matrix[0, 1], matrix[1, 1], matrix[2, 1])).eulerAngles.z;
            // Scale is the length of each of the first two columns, so rotation does not change
            // it: a 90 degree turn with scale 2 gives column (0, 2), whose length is still 2. A
            // negative scale comes back positive.
            var scale = new Vector2(new Vector2(matrix[0, 0], matrix[1, 0]).magnitude, new Vector2(matrix[0, 1], matrix[1, 1]).magnitude);
            return new SVGTransform2D(position, rotation, scale);
        }
        #endregion
    }
}
