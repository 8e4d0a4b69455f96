// Stand-in for the FlatRedBall engine, written from this game's calls: an object with a position,
// its motion and rotation, and attachment to a parent that it follows.
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FlatRedBall
{
    public class PositionedObject : INameable
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public Vector3 Acceleration;
        public Vector3 RelativePosition;

        public string Name { get; set; }

        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public float RotationZ { get; set; }
        public float RotationXVelocity { get; set; }
        public float RotationYVelocity { get; set; }
        public float RotationZVelocity { get; set; }
        public float RelativeRotationZ { get; set; }

        public bool ParentRotationChangesPosition { get; set; } = true;
        public bool ParentRotationChangesRotation { get; set; } = true;

        public PositionedObject Parent { get; private set; }
        public List<PositionedObject> ChildrenAsIAttachables { get; } = new List<PositionedObject>();
        internal readonly List<IList> ListsBelongingTo = new List<IList>();

        public float X { get { return Position.X; } set { Position.X = value; } }
        public float Y { get { return Position.Y; } set { Position.Y = value; } }
        public float Z { get { return Position.Z; } set { Position.Z = value; } }
        public float XVelocity { get { return Velocity.X; } set { Velocity.X = value; } }
        public float YVelocity { get { return Velocity.Y; } set { Velocity.Y = value; } }
        public float ZVelocity { get { return Velocity.Z; } set { Velocity.Z = value; } }
        public float XAcceleration { get { return Acceleration.X; } set { Acceleration.X = value; } }
        public float YAcceleration { get { return Acceleration.Y; } set { Acceleration.Y = value; } }
        public float ZAcceleration { get { return Acceleration.Z; } set { Acceleration.Z = value; } }
        public float RelativeY { get { return RelativePosition.Y; } set { RelativePosition.Y = value; } }
        public float RelativeZ { get { return RelativePosition.Z; } set { RelativePosition.Z = value; } }

        public Matrix RotationMatrix
        {
            get { return Matrix.CreateRotationX(RotationX) * Matrix.CreateRotationY(RotationY) * Matrix.CreateRotationZ(RotationZ); }
        }

        /// <summary>
        /// Makes this object follow the parent. With changeRelative the object stays where it is
        /// and its relative position is worked out from it; otherwise it keeps its relative position.
        /// </summary>
        public void AttachTo(PositionedObject newParent, bool changeRelative)
        {
            Detach();
            if (newParent == null)
                return;
            Parent = newParent;
            newParent.ChildrenAsIAttachables.Add(this);
            if (changeRelative)
            {
                Vector3 offset = Position - newParent.Position;
                RelativePosition = ParentRotationChangesPosition
                    ? Vector3.Transform(offset, Matrix.Transpose(newParent.RotationMatrix))
                    : offset;
                RelativeRotationZ = RotationZ - newParent.RotationZ;
            }
            UpdateDependencies();
        }

        public void Detach()
        {
            if (Parent != null)
            {
                Parent.ChildrenAsIAttachables.Remove(this);
                Parent = null;
            }
        }

        public void RemoveSelfFromListsBelongingTo()
        {
            foreach (IList list in ListsBelongingTo.ToArray())
                list.Remove(this);
        }

        internal PositionedObject TopParent
        {
            get { return Parent == null ? this : Parent.TopParent; }
        }

        /// <summary>
        /// One frame of motion: velocity from acceleration, position from velocity, rotations from
        /// their velocities. An attached object takes its place from its parent instead.
        /// </summary>
        internal virtual void TimedActivity(float seconds)
        {
            if (Parent == null)
            {
                Position += Velocity * seconds + Acceleration * (seconds * seconds / 2);
                Velocity += Acceleration * seconds;
                RotationZ += RotationZVelocity * seconds;
            }
            else
            {
                RelativeRotationZ += RotationZVelocity * seconds;
            }
            RotationX += RotationXVelocity * seconds;
            RotationY += RotationYVelocity * seconds;
        }

        /// <summary>Puts an attached object, and what hangs on it, where its parent holds it.</summary>
        internal void UpdateDependencies()
        {
            if (Parent != null)
            {
                Position = Parent.Position + (ParentRotationChangesPosition
                    ? Vector3.Transform(RelativePosition, Parent.RotationMatrix)
                    : RelativePosition);
                // Only the Z rotation follows the parent here, so RotationX and RotationY stay the
                // child's own, whereas FlatRedBall combines the child's relative rotation with the
                // parent's whole rotation when ParentRotationChangesRotation is set.
                if (ParentRotationChangesRotation)
                    RotationZ = Parent.RotationZ + RelativeRotationZ;
            }
            foreach (PositionedObject child in ChildrenAsIAttachables)
                child.UpdateDependencies();
        }

        internal T CopyTo<T>(T copy) where T : PositionedObject
        {
            copy.Name = Name;
            copy.Position = Position;
            copy.Velocity = Velocity;
            copy.Acceleration = Acceleration;
            copy.RelativePosition = RelativePosition;
            copy.RotationX = RotationX;
            copy.RotationY = RotationY;
            copy.RotationZ = RotationZ;
            copy.RotationZVelocity = RotationZVelocity;
            copy.RelativeRotationZ = RelativeRotationZ;
            return copy;
        }
    }
}
