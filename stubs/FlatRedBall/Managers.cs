// Stand-in for the FlatRedBall engine, written from this game's calls: the managers keep what is
// added to them and drop what is removed; each frame FlatRedBallServices moves all that they hold.
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Math.Geometry;

namespace FlatRedBall
{
    public static class SpriteManager
    {
        public static int MaxParticleCount { get; set; }
        public static Camera Camera { get; internal set; }
        public static List<Camera> Cameras { get; } = new List<Camera>();

        internal static NameableList<PositionedObject> PositionedObjects { get; } = new NameableList<PositionedObject>();
        public static NameableList<Sprite> Sprites { get; } = new NameableList<Sprite>();

        public static Sprite AddSprite(string textureFile)
        {
            return AddSprite(textureFile, FlatRedBallServices.GlobalContentManager, null);
        }

        public static Sprite AddSprite(string textureFile, string contentManagerName, Layer layer)
        {
            // The layer argument is ignored, so the sprite joins only the general sprite list,
            // whereas FlatRedBall adds it to that layer.
            Sprite sprite = new Sprite { Texture = FlatRedBallServices.Load<Texture2D>(textureFile, contentManagerName) };
            Add(sprite);
            return sprite;
        }

        public static Sprite AddSprite(AnimationChainList animationChains)
        {
            Sprite sprite = new Sprite { AnimationChains = animationChains };
            if (animationChains.Count > 0)
                sprite.CurrentChainIndex = 0;
            Add(sprite);
            return sprite;
        }

        internal static void Add(Sprite sprite)
        {
            if (!Sprites.Contains(sprite))
                Sprites.Add(sprite);
        }

        public static void AddPositionedObject(PositionedObject positionedObject)
        {
            if (!PositionedObjects.Contains(positionedObject))
                PositionedObjects.Add(positionedObject);
        }

        public static void RemovePositionedObject(PositionedObject positionedObject)
        {
            PositionedObjects.Remove(positionedObject);
        }

        public static void RemoveSprite(Sprite sprite)
        {
            Sprites.Remove(sprite);
        }

        public static void RemoveSpriteList(SpriteList sprites)
        {
            foreach (Sprite sprite in sprites)
                RemoveSprite(sprite);
        }

        public static void RemoveScene(Scene scene, bool clearScene)
        {
            if (scene == null)
                return;
            scene.RemoveFromManagers();
            if (clearScene)
            {
                scene.Sprites.Clear();
                scene.Texts.Clear();
            }
        }

        /// <summary>There are no particles, so no emitter is ever added.</summary>
        public static void RemoveEmitter(Emitter emitter)
        {
        }

        public static void RemoveLayer(Layer layer)
        {
            foreach (Camera camera in Cameras)
                camera.Layers.Remove(layer);
            Camera.Layers.Remove(layer);
        }
    }

    namespace Graphics
    {
        public static class TextManager
        {
            public static NameableList<Text> Texts { get; } = new NameableList<Text>();

            public static Text AddText(string displayText)
            {
                return AddText(new Text { DisplayText = displayText });
            }

            public static Text AddText(string displayText, BitmapFont font)
            {
                return AddText(new Text { DisplayText = displayText, Font = font });
            }

            public static Text AddText(string displayText, Camera camera)
            {
                return AddText(displayText);
            }

            public static Text AddText(string displayText, Layer layer)
            {
                // The layer argument is ignored, so the text goes only into Texts, whereas
                // FlatRedBall puts it on that layer.
                return AddText(new Text { DisplayText = displayText });
            }

            internal static Text AddText(Text text)
            {
                if (!Texts.Contains(text))
                    Texts.Add(text);
                return text;
            }

            public static void RemoveText(Text text)
            {
                Texts.Remove(text);
            }
        }
    }

    namespace Math.Geometry
    {
        public static class ShapeManager
        {
            internal static NameableList<Shape> Shapes { get; } = new NameableList<Shape>();

            public static void AddCircle(Circle circle)
            {
                Add(circle);
            }

            internal static void Add(Shape shape)
            {
                if (!Shapes.Contains(shape))
                    Shapes.Add(shape);
            }

            public static void Remove(Shape shape)
            {
                Shapes.Remove(shape);
            }
        }
    }
}
