/*
 * Builds a player's figure: a scene with one sprite named "player" that starts on the Idle chain,
 * plus a hidden collision circle cloned from the character's collision file. The texture and the
 * animation list are loaded once per path and registered as non-disposable, so later instances for
 * the same path reuse them. Destroy removes the scene, the collision file's shapes and the circle
 * from their managers.
 */
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Graphics.Model;
using FlatRedBall.Graphics.Animation;
using Tap.Global;
using FlatRedBall.Graphics;


namespace Tap.Entities
{

    public class PlayerRepresentation
    {

        /// <summary>
        /// Static, so every instance shares the value written by the most recent constructor.
        /// </summary>
        static string ContentManagerName;

        private Scene visuals;

        public Scene VisibleRepresentation;
        public Circle Collision;

        private ShapeCollection collisionFile;

        public PlayerRepresentation(string contentManagerName, bool addToManagers, Player player)
            : this(contentManagerName, addToManagers, player, null)
        {

        }

        public PlayerRepresentation(string contentManagerName, bool addToManagers, Player player, Layer layer)
        {
            // Must be set before LoadStaticContent, because the content calls inside it read this
            // static field rather than their parameter.
            ContentManagerName = contentManagerName;
            
            LoadStaticContent(ContentManagerName, player.Name, player.PlayerNumber);
            VisibleRepresentation = visuals;
            // Cloning gives this instance its own circle, which is then added to ShapeManager and
            // hidden.
            Collision = collisionFile.Circles.FindByName("player").Clone();

            // Without a layer, the scene is not added to managers here.
            if (layer != null)
            {
                VisibleRepresentation.AddToManagers(layer);
            }

            ShapeManager.AddCircle(Collision);
            Collision.Visible = false;

        }

        public void Destroy()
        {
            VisibleRepresentation.RemoveFromManagers();
            collisionFile.RemoveFromManagers();
            ShapeManager.Remove(Collision);
        }

        void LoadStaticContent(string contentManagerName, string name, int playerNumber)
        {
            Microsoft.Xna.Framework.Graphics.Texture2D textureFile;
            // The name Knight with player 2 gives Content/Entities/Knight/Player2, so each player
            // number has its own texture.
            if (!FlatRedBallServices.IsLoaded<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content/Entities/" + name + @"/Player" + playerNumber, ContentManagerName))
            {
                textureFile = FlatRedBallServices.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content/Entities/" + name + @"/Player" + playerNumber, ContentManagerName);
                FlatRedBallServices.AddNonDisposable(@"Content/Entities/" + name + @"/Player" + playerNumber, textureFile, ContentManagerName);
            }
            else
            {
                textureFile = FlatRedBallServices.GetNonDisposable<Microsoft.Xna.Framework.Graphics.Texture2D>(@"Content/Entities/" + name + @"/Player" + playerNumber, ContentManagerName);
            }
            AnimationChainList animationChainList;
            // This path has no player number, so all players of one character share one animation
            // list.
            if (!FlatRedBallServices.IsLoaded<AnimationChainList>(@"Content/Entities/" + name + @"/AnimationFileSheet", ContentManagerName))
            {
                animationChainList = FlatRedBallServices.Load<AnimationChainList>(@"Content/Entities/" + name + @"/AnimationFileSheet", ContentManagerName);
                FlatRedBallServices.AddNonDisposable(@"Content/Entities/" + name + @"/AnimationFileSheet", animationChainList, ContentManagerName);
            }
            else
            {
                animationChainList = FlatRedBallServices.GetNonDisposable<AnimationChainList>(@"Content/Entities/" + name + @"/AnimationFileSheet", ContentManagerName);
            }

            Scene newScene = new Scene();
            // The shared list takes this player's texture before Clone, so the sprite's chains are
            // built with that texture.
            animationChainList.SetAllTexture(textureFile);

            var newSprite = SpriteManager.AddSprite(animationChainList.Clone());
            newSprite.Name = "player"; newSprite.CurrentChainName = "Idle";
            newScene.Sprites.Add(newSprite);

            this.visuals = newScene;
            // Loaded through Load on every construction, unlike the texture and the animation
            // list.
            this.collisionFile = FlatRedBallServices.Load<ShapeCollection>(@"Content/Entities/" + name + @"/CollisionFile", ContentManagerName);
        }
    }
}
