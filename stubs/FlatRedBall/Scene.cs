// Stand-in for the FlatRedBall engine, written from this game's calls: a scene is its sprites and
// texts. A scene loaded from content that the project does not hold is a blank placeholder, which
// makes each sprite or text the game asks it for, blank, and treats it as it treats the others.
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;

namespace FlatRedBall
{
    public class Scene
    {
        private bool inManagers;
        private PositionedObject parent;
        private bool visible = true;

        public SpriteList Sprites { get; } = new SpriteList();
        public NameableList<Text> Texts { get; } = new NameableList<Text>();

        internal static Scene MakePlaceholder()
        {
            Scene scene = new Scene();
            scene.Sprites.MakeBlank = name => scene.Join(new Sprite { Name = name, AnimationChains = AnimationChainList.MakePlaceholder() });
            scene.Texts.MakeBlank = name => scene.Join(new Text { Name = name });
            return scene;
        }

        private T Join<T>(T item) where T : PositionedObject
        {
            if (inManagers)
                Add(item);
            if (parent != null)
                item.AttachTo(parent, true);
            return item;
        }

        private void Add(PositionedObject item)
        {
            if (item is Sprite sprite)
                SpriteManager.Add(sprite);
            else
                TextManager.AddText((Text)item);
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                foreach (Sprite sprite in Sprites)
                    sprite.Visible = value;
                foreach (Text text in Texts)
                    text.Visible = value;
            }
        }

        public void AddToManagers()
        {
            AddToManagers(null);
        }

        /// <summary>
        /// The layer argument is ignored and everything goes to the managers' default lists;
        /// FlatRedBall adds the scene's sprites and texts to the given layer.
        /// </summary>
        public void AddToManagers(Layer layerToAddTo)
        {
            inManagers = true;
            foreach (Sprite sprite in Sprites)
                Add(sprite);
            foreach (Text text in Texts)
                Add(text);
        }

        public void RemoveFromManagers()
        {
            inManagers = false;
            foreach (Sprite sprite in Sprites)
                SpriteManager.RemoveSprite(sprite);
            foreach (Text text in Texts)
                TextManager.RemoveText(text);
        }

        /// <summary>The managers already move all that they hold each frame.</summary>
        public void ManageAll()
        {
        }

        public void AttachTo(PositionedObject newParent, bool changeRelative)
        {
            parent = newParent;
            foreach (Sprite sprite in Sprites)
                sprite.AttachTo(newParent, changeRelative);
            foreach (Text text in Texts)
                text.AttachTo(newParent, changeRelative);
        }

        public void ScalePositionsAndScales(float scale)
        {
            foreach (Sprite sprite in Sprites)
            {
                sprite.ScaleX *= scale;
                sprite.ScaleY *= scale;
                sprite.RelativePosition *= scale;
            }
        }

        public Scene Clone()
        {
            Scene copy = Sprites.MakeBlank == null ? new Scene() : MakePlaceholder();
            foreach (Sprite sprite in Sprites)
                copy.Sprites.Add(sprite.Clone());
            foreach (Text text in Texts)
                copy.Texts.Add(text.Clone());
            return copy;
        }
    }
}
