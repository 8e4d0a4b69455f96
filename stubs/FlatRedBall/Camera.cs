// Stand-in for the FlatRedBall engine, written from this game's calls: a perspective camera that
// looks down -Z. Its view edges at a depth come from its position, field of view and aspect ratio.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FlatRedBall.Graphics;

namespace FlatRedBall
{
    public class Camera : PositionedObject
    {
        public enum SplitScreenViewport
        {
            FullScreen,
            Full
        }

        public Camera(string contentManagerName)
        {
            Position.Z = 40;
            FieldOfView = MathHelper.PiOver4;
            AspectRatio = 16f / 9f;
        }

        public Color BackgroundColor { get; set; } = Color.Black;
        public float FieldOfView { get; set; }
        public float AspectRatio { get; set; }
        public bool DrawsWorld { get; set; } = true;
        internal List<Layer> Layers { get; } = new List<Layer>();

        public Matrix View
        {
            get { return Matrix.CreateLookAt(Position, Position - Vector3.UnitZ, Vector3.UnitY); }
        }

        public Matrix Projection
        {
            get { return Matrix.CreatePerspectiveFieldOfView(FieldOfView, AspectRatio, 1, 1000); }
        }

        /// <summary>Nothing is drawn, so there is no viewport to split.</summary>
        public void SetSplitScreenViewport(SplitScreenViewport viewport)
        {
        }

        public Layer AddLayer()
        {
            Layer layer = new Layer();
            Layers.Add(layer);
            return layer;
        }

        private float HalfHeightAt(float z)
        {
            return (Position.Z - z) * (float)System.Math.Tan(FieldOfView / 2);
        }

        public float AbsoluteTopYEdgeAt(float z)
        {
            return Position.Y + HalfHeightAt(z);
        }

        public float AbsoluteBottomYEdgeAt(float z)
        {
            return Position.Y - HalfHeightAt(z);
        }

        public float AbsoluteRightXEdgeAt(float z)
        {
            return Position.X + HalfHeightAt(z) * AspectRatio;
        }

        public float AbsoluteLeftXEdgeAt(float z)
        {
            return Position.X - HalfHeightAt(z) * AspectRatio;
        }
    }
}
