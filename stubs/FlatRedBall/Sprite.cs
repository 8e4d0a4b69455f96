// Stand-in for the FlatRedBall engine, written from this game's calls: a sprite keeps what the game
// sets and reads (visibility, alpha, scales, colours, animation chain); nothing draws it.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;

namespace FlatRedBall
{
    public class Sprite : PositionedObject
    {
        private float alpha = 1;
        private string currentChainName;

        public bool Visible { get; set; } = true;
        public float AlphaRate { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float ScaleXVelocity { get; set; }
        public float Green { get; set; }
        public float Blue { get; set; }
        public ColorOperation ColorOperation { get; set; }
        public Texture2D Texture { get; set; }
        public AnimationChainList AnimationChains { get; set; } = new AnimationChainList();
        public int CurrentChainIndex
        {
            get
            {
                for (int i = 0; i < AnimationChains.Count; i++)
                    if (AnimationChains[i].Name == currentChainName)
                        return i;
                return -1;
            }
            set { currentChainName = AnimationChains[value].Name; CurrentFrameIndex = 0; }
        }
        public int CurrentFrameIndex { get; set; }

        public float Alpha
        {
            get { return alpha; }
            set { alpha = MathHelper.Clamp(value, 0, 1); }
        }

        /// <summary>Looks the chain up in AnimationChains, so a placeholder list makes it.</summary>
        public string CurrentChainName
        {
            get { return currentChainName; }
            set { AnimationChains.FindByName(value); currentChainName = value; }
        }

        /// <summary>
        /// Each frame only alpha and X scale move here, and CurrentFrameIndex never advances;
        /// FlatRedBall also steps an animating sprite through the frames of its current chain.
        /// </summary>
        internal override void TimedActivity(float seconds)
        {
            base.TimedActivity(seconds);
            Alpha += AlphaRate * seconds;
            ScaleX += ScaleXVelocity * seconds;
        }

        public Sprite Clone()
        {
            Sprite copy = CopyTo(new Sprite());
            copy.Visible = Visible;
            copy.alpha = alpha;
            copy.AlphaRate = AlphaRate;
            copy.ScaleX = ScaleX;
            copy.ScaleY = ScaleY;
            copy.Green = Green;
            copy.Blue = Blue;
            copy.ColorOperation = ColorOperation;
            copy.Texture = Texture;
            copy.AnimationChains = AnimationChains;
            copy.currentChainName = currentChainName;
            return copy;
        }
    }

    public class SpriteList : NameableList<Sprite>
    {
        public SpriteList FindSpritesWithNameContaining(string part)
        {
            SpriteList found = new SpriteList();
            foreach (Sprite sprite in FindAllWithNameContaining(part))
                found.Add(sprite);
            return found;
        }
    }
}
