/*
 * Holds a 2D camera made of a center, size, rotation and scale, and turns it into a forward and an
 * inverse matrix that are computed lazily and cached. Every setter clears both cache flags, and
 * the Transform getter rebuilds its matrix when its flag is clear. InverseTransform inverts the
 * current Transform, so it cannot lag behind the forward matrix.
 */
namespace ALBEMEX
{
    class View
    {
        private Vector2f _center;

        private Vector2f _size;

        private float _rotation;

        private float _scale;

        private Matrix3x2 _transform;

        private Matrix3x2 _inverseTransform;

        private bool _transformUpdated;

        private bool _invTransformUpdated;

        /// <summary>
        /// Starts centered at zero with a 1000 by 1000 size, no rotation and a scale of 1.
        /// </summary>
        public View()
        {
            Reset(Vector2f.Zero, new Vector2f(1000, 1000));
        }

        public Vector2f Center
        {
            get { return _center; }
            set
            {
                _center = value;
                _transformUpdated = false;
                _invTransformUpdated = false;
            }
        }

        public Vector2f Size
        {
            get { return _size; }
            set
            {
                _size = value;
                _transformUpdated = false;
                _invTransformUpdated = false;
            }
        }

        public float Rotation
        {
            get { return _rotation; }
            set
            {
                // Normalizes the angle into [0, 360): -90 % 360 is -90, which becomes 270, and 725
                // becomes 5.
                _rotation = value % 360;
                if (_rotation < 0)
                    _rotation += 360;
                _transformUpdated = false;
                _invTransformUpdated = false;
            }
        }

        public float Scale
        {
            get { return _scale; }
            set
            {
                _scale = value;
                _transformUpdated = false;
                _invTransformUpdated = false;
            }
        }

        public Matrix3x2 Transform
        {
            get
            {
                if (!_transformUpdated)
                {
                    // The rotation is passed as 360 minus the angle, so a Rotation of 90 reaches
                    // CreateTransform as 270 and a Rotation of 0 reaches it as 360.
                    _transform = Matrix3x2.CreateTransform(_center, _size, _scale, 360 - _rotation);
                    _transformUpdated = true;
                }
                return _transform;
            }
        }

        public Matrix3x2 InverseTransform
        {
            get
            {
                if (!_invTransformUpdated)
                {
                    _inverseTransform = Transform.Inverse();
                    _invTransformUpdated = true;
                }
                return _inverseTransform;
            }
        }

        private void Reset(Vector2f center, Vector2f size)
        {
            _center = center;
            _size = size;
            _rotation = 0;
            _scale = 1;
            _transformUpdated = false;
            _invTransformUpdated = false;
        }
    }
}
