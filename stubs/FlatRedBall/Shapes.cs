// Stand-in for the FlatRedBall engine, written from this game's calls: circles, axis-aligned
// rectangles and polygons in the XY plane that answer whether they really overlap, and push apart
// by mass when they bounce. A shape collection loaded from content that the project does not hold
// is a blank placeholder that makes each shape the game asks it for, of the engine's unit size.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FlatRedBall.Math.Geometry
{
    public abstract class Shape : PositionedObject
    {
        /// <summary>
        /// Visible and Color are only stored in this stub; in FlatRedBall, making a shape visible
        /// has the ShapeManager draw it.
        /// </summary>
        public bool Visible { get; set; } = true;
        public Color Color { get; set; } = Color.White;

        /// <summary>
        /// How far, and along which direction, this shape must move to stand clear of the other;
        /// false where they do not overlap.
        /// </summary>
        internal abstract bool Penetration(Shape other, out Vector2 normal, out float depth);

        internal static Vector2 XY(Vector3 v)
        {
            return new Vector2(v.X, v.Y);
        }
    }

    public class Circle : Shape
    {
        public float Radius { get; set; } = 1;

        public Vector2 LastMoveCollisionReposition { get; private set; }

        internal override bool Penetration(Shape other, out Vector2 normal, out float depth)
        {
            Vector2 center = XY(Position);
            Vector2 closest;
            bool inside;
            if (other is Circle circle)
            {
                Vector2 between = center - XY(circle.Position);
                float distance = between.Length();
                normal = distance > 0 ? between / distance : Vector2.UnitY;
                depth = Radius + circle.Radius - distance;
                return depth > 0;
            }
            if (other is AxisAlignedRectangle rectangle)
                inside = rectangle.Closest(center, out closest);
            else
                inside = ((Polygon)other).Closest(center, out closest);

            Vector2 toEdge = closest - center;
            float length = toEdge.Length();
            if (inside)
            {
                normal = length > 0 ? toEdge / length : Vector2.UnitY;
                depth = Radius + length;
                return true;
            }
            normal = length > 0 ? -toEdge / length : Vector2.UnitY;
            depth = Radius - length;
            return depth > 0;
        }

        public bool CollideAgainst(Circle other)
        {
            return Penetration(other, out _, out _);
        }

        public bool CollideAgainst(Polygon other)
        {
            return Penetration(other, out _, out _);
        }

        public bool CollideAgainst(ShapeCollection shapes)
        {
            foreach (Shape shape in shapes.AllShapes())
                if (Penetration(shape, out _, out _))
                    return true;
            return false;
        }

        public bool CollideAgainstBounce(Circle other, float thisMass, float otherMass, float elasticity)
        {
            LastMoveCollisionReposition = Vector2.Zero;
            return Bounce(other, thisMass, otherMass, elasticity);
        }

        public bool CollideAgainstBounce(ShapeCollection shapes, float thisMass, float otherMass, float elasticity)
        {
            LastMoveCollisionReposition = Vector2.Zero;
            bool collided = false;
            foreach (Shape shape in shapes.AllShapes())
                collided |= Bounce(shape, thisMass, otherMass, elasticity);
            return collided;
        }

        /// <summary>
        /// Pushes the two apart, each moving by the other's share of the two masses, and sends the
        /// moved objects back along the push, their speed into it scaled by the elasticity.
        /// </summary>
        private bool Bounce(Shape other, float thisMass, float otherMass, float elasticity)
        {
            Vector2 normal;
            float depth;
            if (!Penetration(other, out normal, out depth))
                return false;
            float totalMass = thisMass + otherMass;
            float thisShare = totalMass == 0 ? 0.5f : otherMass / totalMass;
            Vector2 move = normal * depth * thisShare;
            Push(this, move, normal, elasticity);
            Push(other, -normal * depth * (1 - thisShare), -normal, elasticity);
            LastMoveCollisionReposition += move;
            return true;
        }

        private static void Push(Shape shape, Vector2 move, Vector2 normal, float elasticity)
        {
            if (move == Vector2.Zero)
                return;
            PositionedObject moved = shape.TopParent;
            moved.Position += new Vector3(move, 0);
            float speedIntoPush = Vector2.Dot(XY(moved.Velocity), normal);
            if (speedIntoPush < 0)
                moved.Velocity -= new Vector3(normal * (1 + elasticity) * speedIntoPush, 0);
            moved.UpdateDependencies();
        }

        public Circle Clone()
        {
            Circle copy = CopyTo(new Circle());
            copy.Radius = Radius;
            copy.Visible = Visible;
            copy.Color = Color;
            return copy;
        }
    }

    public class AxisAlignedRectangle : Shape
    {
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;

        public float Left { get { return X - ScaleX; } }
        public float Right { get { return X + ScaleX; } }
        public float Top { get { return Y + ScaleY; } }
        public float Bottom { get { return Y - ScaleY; } }

        public bool CollideAgainst(Circle circle)
        {
            return circle.Penetration(this, out _, out _);
        }

        internal override bool Penetration(Shape other, out Vector2 normal, out float depth)
        {
            bool overlaps = other.Penetration(this, out normal, out depth);
            normal = -normal;
            return overlaps;
        }

        /// <summary>The nearest point of the edge to the point, and whether the point is inside.</summary>
        internal bool Closest(Vector2 point, out Vector2 closest)
        {
            closest = new Vector2(MathHelper.Clamp(point.X, Left, Right), MathHelper.Clamp(point.Y, Bottom, Top));
            if (closest != point)
                return false;
            float toLeft = point.X - Left, toRight = Right - point.X, toBottom = point.Y - Bottom, toTop = Top - point.Y;
            float nearest = System.Math.Min(System.Math.Min(toLeft, toRight), System.Math.Min(toBottom, toTop));
            if (nearest == toTop) closest.Y = Top;
            else if (nearest == toBottom) closest.Y = Bottom;
            else if (nearest == toLeft) closest.X = Left;
            else closest.X = Right;
            return true;
        }

        public AxisAlignedRectangle Clone()
        {
            AxisAlignedRectangle copy = CopyTo(new AxisAlignedRectangle());
            copy.ScaleX = ScaleX;
            copy.ScaleY = ScaleY;
            copy.Visible = Visible;
            copy.Color = Color;
            return copy;
        }
    }

    public class Polygon : Shape
    {
        /// <summary>The corners, relative to the polygon's position, in order around it.</summary>
        public List<Vector3> Points { get; set; } = new List<Vector3>();

        internal override bool Penetration(Shape other, out Vector2 normal, out float depth)
        {
            bool overlaps = other.Penetration(this, out normal, out depth);
            normal = -normal;
            return overlaps;
        }

        internal bool Closest(Vector2 point, out Vector2 closest)
        {
            closest = new Vector2(float.MaxValue);
            if (Points.Count == 0)
                return false;
            Matrix rotation = Matrix.CreateRotationZ(RotationZ);
            List<Vector2> corners = new List<Vector2>();
            foreach (Vector3 corner in Points)
                corners.Add(XY(Position + Vector3.Transform(corner, rotation)));
            bool inside = false;
            for (int i = 0, j = corners.Count - 1; i < corners.Count; j = i++)
            {
                Vector2 a = corners[j], b = corners[i];
                Vector2 edge = b - a;
                float along = edge == Vector2.Zero ? 0 : MathHelper.Clamp(Vector2.Dot(point - a, edge) / edge.LengthSquared(), 0, 1);
                Vector2 onEdge = a + edge * along;
                if (Vector2.DistanceSquared(point, onEdge) < Vector2.DistanceSquared(point, closest))
                    closest = onEdge;
                if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < a.X + (point.Y - a.Y) * edge.X / edge.Y)
                    inside = !inside;
            }
            return inside && corners.Count > 2;
        }

        public Polygon Clone()
        {
            Polygon copy = CopyTo(new Polygon());
            copy.Points = new List<Vector3>(Points);
            copy.Visible = Visible;
            copy.Color = Color;
            return copy;
        }
    }

    public class ShapeCollection
    {
        private bool inManagers;
        private PositionedObject parent;

        public NameableList<AxisAlignedRectangle> AxisAlignedRectangles { get; } = new NameableList<AxisAlignedRectangle>();
        public NameableList<Circle> Circles { get; } = new NameableList<Circle>();
        public NameableList<Polygon> Polygons { get; } = new NameableList<Polygon>();

        internal static ShapeCollection MakePlaceholder()
        {
            ShapeCollection shapes = new ShapeCollection();
            shapes.AxisAlignedRectangles.MakeBlank = name => shapes.Join(new AxisAlignedRectangle { Name = name });
            shapes.Circles.MakeBlank = name => shapes.Join(new Circle { Name = name });
            shapes.Polygons.MakeBlank = name => shapes.Join(new Polygon { Name = name });
            return shapes;
        }

        private T Join<T>(T shape) where T : Shape
        {
            if (inManagers)
                ShapeManager.Add(shape);
            if (parent != null)
                shape.AttachTo(parent, true);
            return shape;
        }

        internal IEnumerable<Shape> AllShapes()
        {
            List<Shape> all = new List<Shape>(AxisAlignedRectangles);
            all.AddRange(Circles);
            all.AddRange(Polygons);
            return all;
        }

        public void AddToManagers()
        {
            inManagers = true;
            foreach (Shape shape in AllShapes())
                ShapeManager.Add(shape);
        }

        public void RemoveFromManagers()
        {
            inManagers = false;
            foreach (Shape shape in AllShapes())
                ShapeManager.Remove(shape);
        }

        public void AttachTo(PositionedObject newParent, bool changeRelative)
        {
            parent = newParent;
            foreach (Shape shape in AllShapes())
                shape.AttachTo(newParent, changeRelative);
        }

        public ShapeCollection Clone()
        {
            ShapeCollection copy = Circles.MakeBlank == null ? new ShapeCollection() : MakePlaceholder();
            foreach (AxisAlignedRectangle rectangle in AxisAlignedRectangles)
                copy.AxisAlignedRectangles.Add(rectangle.Clone());
            foreach (Circle circle in Circles)
                copy.Circles.Add(circle.Clone());
            foreach (Polygon polygon in Polygons)
                copy.Polygons.Add(polygon.Clone());
            return copy;
        }
    }
}
