// Stand-in for the FlatRedBall engine, written from this game's calls: texts, bitmap fonts and the
// drawing settings that the game sets. Nothing is drawn: the renderer is not rebuilt.
using Microsoft.Xna.Framework;

namespace FlatRedBall.Graphics
{
    public enum ColorOperation
    {
        Texture,
        Add,
        Modulate,
        ColorTextureAlpha
    }

    public static class Renderer
    {
        public static bool UseRenderTargets { get; set; }
    }

    public class BitmapFont
    {
        /// <summary>The font's files are not in the project, and nothing draws text.</summary>
        public BitmapFont(string textureFile, string fontFile, string contentManagerName)
        {
        }
    }

    public class Layer
    {
        public bool Visible { get; set; } = true;
    }

    public class Text : PositionedObject
    {
        private float alpha = 1;

        public string DisplayText { get; set; }
        public BitmapFont Font { get; set; }
        public bool Visible { get; set; } = true;
        public float AlphaRate { get; set; }
        public float Scale { get; set; } = 1;
        private float red = 1;
        private float green = 1;
        private float blue = 1;

        public float Alpha
        {
            get { return alpha; }
            set { alpha = MathHelper.Clamp(value, 0, 1); }
        }

        public void SetColor(float red, float green, float blue)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
        }

        /// <summary>Nothing is drawn, so there are no pixels to fit the text to.</summary>
        public void SetPixelPerfectScale(Camera camera)
        {
        }

        public void SetPixelPerfectScale(Layer layer)
        {
        }

        internal override void TimedActivity(float seconds)
        {
            base.TimedActivity(seconds);
            Alpha += AlphaRate * seconds;
        }

        public Text Clone()
        {
            Text copy = CopyTo(new Text());
            copy.DisplayText = DisplayText;
            copy.Font = Font;
            copy.Visible = Visible;
            copy.alpha = alpha;
            copy.Scale = Scale;
            copy.SetColor(red, green, blue);
            return copy;
        }
    }
}
