// Stand-in for the FlatRedBall engine, written from this game's calls: named animation chains with
// the texture they show. A chain list loaded from content that the project does not hold is a
// blank placeholder that makes each chain the game asks it for.
using Microsoft.Xna.Framework.Graphics;

namespace FlatRedBall.Graphics.Animation
{
    public class AnimationChain : INameable
    {
        public string Name { get; set; }
        public Texture2D Texture { get; set; }
    }

    public class AnimationChainList : NameableList<AnimationChain>
    {
        internal static AnimationChainList MakePlaceholder()
        {
            AnimationChainList list = new AnimationChainList();
            list.MakeBlank = name => new AnimationChain { Name = name };
            return list;
        }

        public void SetAllTexture(Texture2D texture)
        {
            foreach (AnimationChain chain in this)
                chain.Texture = texture;
        }

        public AnimationChainList Clone()
        {
            AnimationChainList copy = MakeBlank == null ? new AnimationChainList() : MakePlaceholder();
            foreach (AnimationChain chain in this)
                copy.Add(new AnimationChain { Name = chain.Name, Texture = chain.Texture });
            return copy;
        }
    }
}
