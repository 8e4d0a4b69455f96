using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Tap.Data;
using Tap.Entities;
using Tap.Global;
using Tap.Utilities.Game;

namespace Tap.Tests
{
    /// <summary>
    /// Content that the project does not hold, made here and handed to the game's content managers
    /// as the game's own code takes it.
    /// </summary>
    static class TestContent
    {
        /// <summary>Player select's rows: sprites "1" to "4", each with one chain a character.</summary>
        public static void CharacterList(params string[] characters)
        {
            Scene rows = new Scene();
            for (int number = 1; number <= 4; number++)
            {
                AnimationChainList chains = new AnimationChainList();
                foreach (string character in characters)
                    chains.Add(new AnimationChain { Name = character });
                rows.Sprites.Add(new Sprite { Name = number.ToString(), AnimationChains = chains });
            }
            FlatRedBallServices.AddNonDisposable("Content/Entities/PlayerSelect/Visuals", rows, "Global");
        }

        /// <summary>A shield with its sprite, as a player holds it while building.</summary>
        public static void Shield(string contentManagerName)
        {
            Scene shield = new Scene();
            shield.Sprites.Add(new Sprite { Name = "shield" });
            FlatRedBallServices.AddNonDisposable("Content/Entities/BasePlayer/Shield", shield, contentManagerName);
        }

        /// <summary>
        /// A level whose scene has four player and weapon spawns in a row at Y 1, and whose
        /// collision has a floor along Y -1 from X -15 to 15 inside bounds of 30 by 20.
        /// </summary>
        public static void Level(string levelName, string contentManagerName)
        {
            Scene scene = new Scene();
            for (int i = 1; i <= 4; i++)
            {
                scene.Sprites.Add(new Sprite { Name = "player" + i, Position = new Vector3(-9 + 4 * i, 1, 0) });
                scene.Sprites.Add(new Sprite { Name = "weapon" + i, Position = new Vector3(-9 + 4 * i, 1, 0) });
            }
            // What the levels' logic looks for in their scenes: portals, a snow emitter's place, a planet.
            for (int i = 1; i <= 6; i++)
                scene.Sprites.Add(new Sprite { Name = "portal" + i, Position = new Vector3(-12 + 4 * i, 8, 0) });
            scene.Sprites.Add(new Sprite { Name = "SnowEmitter", Position = new Vector3(0, 10, 0) });
            scene.Sprites.Add(new Sprite { Name = "planet", Position = new Vector3(10, 10, -5) });
            scene.Texts.Add(new Text { Name = "Name", DisplayText = "Test " + levelName });
            scene.Texts.Add(new Text { Name = "Camera", Position = new Vector3(1, 2, 40) });
            ShapeCollection collision = new ShapeCollection();
            collision.AxisAlignedRectangles.Add(new AxisAlignedRectangle { Name = "Bounds", ScaleX = 30, ScaleY = 20 });
            collision.AxisAlignedRectangles.Add(new AxisAlignedRectangle { Name = "View", ScaleX = 20, ScaleY = 12 });
            collision.AxisAlignedRectangles.Add(new AxisAlignedRectangle { Name = "Floor", ScaleX = 15, ScaleY = 1, Position = new Vector3(0, -2, 0) });
            FlatRedBallServices.AddNonDisposable(LevelLoader.LevelsFolder + levelName + "/Scene", scene, contentManagerName);
            FlatRedBallServices.AddNonDisposable(LevelLoader.LevelsFolder + levelName + "/Collision", collision, contentManagerName);
        }
    }

    /// <summary>
    /// Players and their weapons on a level, put together the way Level puts them together. Each
    /// player loads into a content manager of its own, so that each holds its own shield.
    /// </summary>
    sealed class Arena
    {
        public readonly LevelLoader Level;
        public readonly List<BasePlayer> Players = new List<BasePlayer>();
        public readonly List<BaseWeapon> Weapons = new List<BaseWeapon>();
        public readonly List<Powerup> Powerups = new List<Powerup>();

        private readonly GameRunner game;

        public Arena(GameRunner game, string levelName, params string[] characters)
            : this(game, levelName, null, characters)
        {
        }

        /// <summary>
        /// With more content of the level's own, handed to its content manager first. The game's
        /// intro is over by then, so that the welcome screen, which lets go of all players when it
        /// opens, does not do it while the arena runs.
        /// </summary>
        public Arena(GameRunner game, string levelName, Action<string> levelContent, params string[] characters)
        {
            this.game = game;
            game.StepUntil(() => GameData.menuState == GameData.MenuState.Welcome);
            string contentManagerName = Guid.NewGuid().ToString();
            TestContent.Level(levelName, contentManagerName);
            if (levelContent != null)
                levelContent(contentManagerName);
            for (int i = 0; i < characters.Length; i++)
                GameData.Players.Add(new Player(i + 1, GameData.Controllers[4 + i]) { Name = characters[i] });
            Level = new LevelLoader(levelName, contentManagerName, Players, Weapons, Powerups);
            SpawnManager.RandomizeSpawns(Level.PlayerSpawns, Level.WeaponSpawns, GameData.Players);

            foreach (Player player in GameData.Players)
            {
                string playerContent = contentManagerName + player.PlayerNumber;
                TestContent.Shield(playerContent);
                BasePlayer entity = new BasePlayer(playerContent, true, player.Name, SpriteManager.Camera);
                PlayerRepresentation representation = new PlayerRepresentation(playerContent, true, player);
                entity.Control = player.Controller;
                entity.LevelCollision = Level.Collision;
                entity.PlayerNumber = player.PlayerNumber;
                entity.Name = player.Name;
                entity.VisibleRepresentation = representation.VisibleRepresentation;
                entity.Collision = representation.Collision;
                entity.Collision.AttachTo(entity, true);
                entity.VisibleRepresentation.AttachTo(entity, true);
                entity.Position = player.SpawnPosition;
                Players.Add(entity);

                BaseWeapon weapon = new BaseWeapon(contentManagerName, false, player.GetWeaponName());
                weapon.VisibleRepresentation.Sprites.FindByName(player.GetWeaponName()).Visible = true;
                weapon.LevelCollision = Level.Collision;
                weapon.AdditionalCollision = Level.Forcefield;
                weapon.AddToManagers();
                weapon.Position = player.WeaponSpawnPosition;
                weapon.OriginatingPlayerNumber = player.PlayerNumber;
                Weapons.Add(weapon);
            }
        }

        /// <summary>Starts the round, as the end of the countdown does.</summary>
        public void Go()
        {
            foreach (BasePlayer player in Players)
                player.Go();
            foreach (BaseWeapon weapon in Weapons)
                weapon.Go();
        }

        /// <summary>Frames of the game, with the players' and weapons' own activity, as Level runs it.</summary>
        public void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                this.game.Step();
                foreach (BasePlayer player in Players)
                    player.Activity();
                foreach (BaseWeapon weapon in Weapons)
                    weapon.Activity();
            }
        }

        /// <summary>Hands the weapon to the player, as Level does when a player walks over one.</summary>
        public static void PickUp(BasePlayer player, BaseWeapon weapon)
        {
            weapon.AttachTo(player, false);
            weapon.RelativePosition.X = -.5f;
            weapon.RelativePosition.Y = .5f;
            weapon.IsOnGround = false;
            weapon.BounceCount = 0;
            player.HasWeapon = true;
            player.Weapon = weapon;
        }
    }
}
