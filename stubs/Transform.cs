// Stand-in for Unity's engine (UnityEngine): transforms. A child's place and rotation are kept
// relative to its parent, so children follow a moving or turning parent as in Unity. No scale.
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
    public enum Space
    {
        World
    }

    public class Transform : Component
    {
        internal Transform Parent;
        internal readonly List<Transform> Children = new List<Transform>();
        N.Vector3 localPosition;
        N.Quaternion localRotation = N.Quaternion.Identity;

        N.Quaternion WorldRotation => Parent == null ? localRotation : Parent.WorldRotation * localRotation;

        N.Vector3 WorldPosition => Parent == null
            ? localPosition
            : N.Vector3.Transform(localPosition, Parent.WorldRotation) + Parent.WorldPosition;

        public Vector3 position
        {
            get { return Vector3.From(WorldPosition); }
            set
            {
                localPosition = Parent == null
                    ? value.ToNumerics()
                    : N.Vector3.Transform(value.ToNumerics() - Parent.WorldPosition, N.Quaternion.Inverse(Parent.WorldRotation));
            }
        }

        public Quaternion rotation
        {
            get { return new Quaternion(WorldRotation); }
            set { localRotation = Parent == null ? value.Value : N.Quaternion.Inverse(Parent.WorldRotation) * value.Value; }
        }

        /// <summary>Degrees in Unity's order: about z, then x, then y; each read back within 0..360.</summary>
        public Vector3 eulerAngles
        {
            get { return Quaternion.ToEuler(rotation); }
            set { rotation = Quaternion.FromEuler(value); }
        }

        /// <summary>
        /// Only worldPositionStays false is held here, the one that Instantiate and the example use:
        /// the local place and rotation are kept under the new parent.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Parent?.Children.Remove(this);
            Parent = parent;
            parent.Children.Add(this);
        }

        /// <summary>Only world space is held here, the one that the game's camera uses.</summary>
        public void Translate(float x, float y, float z, Space relativeTo)
        {
            position = Vector3.From(WorldPosition + new N.Vector3(x, y, z));
        }

        /// <summary>Turns the place and the rotation about the axis through point, in world space.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            N.Quaternion turn = Quaternion.AngleAxis(angle, axis);
            N.Vector3 centre = point.ToNumerics();
            position = Vector3.From(centre + N.Vector3.Transform(WorldPosition - centre, turn));
            rotation = new Quaternion(turn * WorldRotation);
        }

        /// <summary>Turns about the axis in the object's own space.</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            localRotation *= Quaternion.AngleAxis(angle, axis);
        }

        internal void CopyPlaceFrom(Transform original)
        {
            localPosition = original.localPosition;
            localRotation = original.localRotation;
        }
    }

    public class RectTransform : Transform
    {
    }
}
