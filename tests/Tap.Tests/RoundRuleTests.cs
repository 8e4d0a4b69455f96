/*
 * Tests the round rules: how VictoryCondition ends a round from the players and weapons, how
 * SpawnManager hands out spawns, what LevelLoader takes from a level's scene and collision, and
 * what some levels' own logic does to a player. Most tests build an Arena on a GameRunner, which
 * registers the test level and any extra content for that level before the level loads.
 * VictoryCondition and GameData are static, so their state is shared between the tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Tap.Data;
using Tap.Global;
using Tap.Utilities.Game;
using Tap.Utilities.Input;
using Tap.Utilities.Logic;
using Xunit;

namespace Tap.Tests
{
    /// <summary>How a round is decided, where players start, and what a level brings.</summary>
    public class RoundRuleTests
    {
        [Fact]
        public void TheLastPlayerStandingWinsTheRoundOnce()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery", "Blake");
            // With both players alive, an update does not end the round.
            VictoryCondition.Update(arena.Players, arena.Weapons);
            Assert.False(VictoryCondition.EndRoundNow);

            arena.Players[1].Die();
            // Update runs twice, yet the score is still 1, so a won round is counted only once.
            VictoryCondition.Update(arena.Players, arena.Weapons);
            VictoryCondition.Update(arena.Players, arena.Weapons);
            // WinningPlayer is a player number, not an index: Avery, at index 0, is player 1.
            Assert.Equal(1, VictoryCondition.WinningPlayer);
            Assert.Equal(1, GameData.Players[0].CurrentScore);
            Assert.Equal(0, GameData.Players[1].CurrentScore);
        }

        [Fact]
        public void TheRoundWaitsForThrownWeaponsAndFallingPlayers()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery", "Blake");
            arena.Players[1].Die();
            // A weapon in action keeps the round open even though only one player is left.
            arena.Weapons[0].IsInAction = true;
            VictoryCondition.Update(arena.Players, arena.Weapons);
            Assert.False(VictoryCondition.EndRoundNow);

            arena.Weapons[0].IsInAction = false;
            // A falling player keeps the round open in the same way, even with no weapon in
            // action.
            arena.Players[0].StartFalling();
            VictoryCondition.Update(arena.Players, arena.Weapons);
            Assert.False(VictoryCondition.EndRoundNow);
        }

        [Fact]
        public void NobodyStandingIsADraw()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery", "Blake");
            arena.Players[0].Die();
            arena.Players[1].Die();
            VictoryCondition.Update(arena.Players, arena.Weapons);
            Assert.True(VictoryCondition.IsDraw);
            // When no one is left there is no winner (-1), and no one scores.
            Assert.Equal(-1, VictoryCondition.WinningPlayer);
            Assert.All(GameData.Players, player => Assert.Equal(0, player.CurrentScore));
        }

        [Fact]
        public void InRespawnModeReachingTheKillsWinsAndKillsStartOver()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery", "Blake");
            // In respawn mode a death does not end the round; only reaching KillsToWin does.
            VictoryCondition.ReviveOnDeath = true;
            VictoryCondition.KillsToWin = 3;
            arena.Players[0].Die();
            GameData.Players[0].KillScore = 2;
            // Player 1 has 2 of the 3 kills needed, so the round goes on.
            VictoryCondition.Update(arena.Players, arena.Weapons);
            Assert.False(VictoryCondition.EndRoundNow);

            GameData.Players[1].KillScore = 3;
            VictoryCondition.Update(arena.Players, arena.Weapons);
            // Blake, player number 2, reaches 3 kills and wins. All kill counts then go back to 0.
            Assert.Equal(2, VictoryCondition.WinningPlayer);
            Assert.Equal(1, GameData.Players[1].CurrentScore);
            Assert.All(GameData.Players, player => Assert.Equal(0, player.KillScore));
        }

        [Fact]
        public void EachPlayerGetsADistinctSpawnAndTheWeaponSpawnBesideIt()
        {
            // Three players get three spawns, so each spawn is used exactly once.
            var players = Enumerable.Range(1, 3).Select(number => new Player(number, new Control(5))).ToList();
            var playerSpawns = new List<Vector3> { new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(3, 0, 0) };
            var weaponSpawns = new List<Vector3> { new Vector3(1, 5, 0), new Vector3(2, 5, 0), new Vector3(3, 5, 0) };

            SpawnManager.RandomizeSpawns(playerSpawns, weaponSpawns, players);

            Assert.Equal(3, players.Select(player => player.SpawnPosition).Distinct().Count());
            // The two spawn lists pair up by X, so a player's weapon appears beside that player.
            Assert.All(players, player => Assert.Equal(player.SpawnPosition.X, player.WeaponSpawnPosition.X));
            // The spawn lists keep their entries after being handed out.
            Assert.Equal(3, playerSpawns.Count);
            Assert.Equal(3, weaponSpawns.Count);
            players.Add(new Player(4, new Control(6)));
            // A fourth player with only three spawns throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => SpawnManager.RandomizeSpawns(playerSpawns, weaponSpawns, players));
        }

        [Fact]
        public void OnlyCargoBayOneIsATrialLevel()
        {
            // The trial flag goes with the first argument, "Cargo Bay One". The level list holds
            // exactly one trial level, and its Name is SpaceStation.
            Assert.True(new LevelDescription("Cargo Bay One", "SpaceStation").isTrialMap);
            Assert.False(new LevelDescription("SpaceStation", "Pegs").isTrialMap);
            Assert.Equal("SpaceStation", LevelLoader.GetLevelDescriptions("Global").Single(level => level.isTrialMap).Name);
        }

        [Fact]
        public void ALevelTakesItsMarkersOutOfItsSceneAndItsBoundsOutOfItsCollision()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "Frozen", "Avery");
            LevelLoader level = arena.Level;

            // The display name and camera position come from the "Name" and "Camera" texts in the
            // test scene.
            Assert.Equal("Test Frozen", level.Description.DisplayName);
            Assert.Equal(new Vector3(1, 2, 40), level.DefaultCameraPosition);
            Assert.Equal(4, level.PlayerSpawns.Count);
            // Weapons and powerups are given the same spawn points.
            Assert.Equal(level.WeaponSpawns, level.PowerupSpawns);
            Assert.Equal("Bounds", level.LevelBounds.Name);
            Assert.Equal("View", level.CameraBounds.Name);
            // The "Bounds" and "View" rectangles are taken out of the collision, leaving only
            // "Floor".
            Assert.Equal(new[] { "Floor" }, level.Collision.AxisAlignedRectangles.Select(shape => shape.Name));
            // The player spawn markers are taken out of the sprites on screen.
            Assert.DoesNotContain(SpriteManager.Sprites, sprite => sprite.Name == "player1");
            Assert.Null(new LevelLogicCompiler().GetLevelLogic("Content/Levels/Rotator/Logic.cs", "Rotator"));
        }

        [Fact]
        public void DonkeyKongsPortalsSendAPlayerToTheOtherPortal()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "DonkeyKong", content =>
            {
                // Content added here goes to the level's content manager before the level loads,
                // so the level's logic picks up this portal shape.
                var portal = new ShapeCollection();
                portal.Circles.Add(new Circle { Radius = 1 });
                FlatRedBallServices.AddNonDisposable("Content/Levels/DonkeyKong/PortalCollision.shcx", portal, content);
            }, "Avery");
            var player = arena.Players[0];
            Vector3 portal1 = arena.Level.Visuals.Sprites.FindByName("portal1").Position;
            Vector3 portal2 = arena.Level.Visuals.Sprites.FindByName("portal2").Position;
            player.Position = portal1;
            game.Step();

            arena.Level.LevelLogic.Activity();
            // The player lands 2 units to the right of portal2, at the same height.
            Assert.Equal(portal2.X + 2, player.X);
            Assert.Equal(portal2.Y, player.Y);
        }

        [Fact]
        public void VerticallysPortalsSendAPlayerAbove()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "Vertically", content =>
            {
                var portals = new ShapeCollection();
                // Six square portals are made. Odd-numbered ones are at X 30 and even-numbered
                // ones at X 20, each at Y 10 times its number; portal1, for example, is at (30,
                // 10).
                for (int i = 1; i <= 6; i++)
                {
                    portals.Polygons.Add(new Polygon
                    {
                        Name = "portal" + i,
                        Position = new Vector3(20 + 10 * (i % 2), 10 * i, 0),
                        Points = { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) }
                    });
                }
                FlatRedBallServices.AddNonDisposable("Content/Levels/Vertically/PortalCollision.shcx", portals, content);
            }, "Avery");
            var player = arena.Players[0];
            // This point is the centre of portal1.
            player.Position = new Vector3(30, 10, 0);
            game.Step();

            arena.Level.LevelLogic.Activity();
            // The player ends at Y 22, which is 2 above portal2 at Y 20.
            Assert.Equal(22, player.Y);
        }

        [Fact]
        public void PegsWaterDrownsAPlayer()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "Pegs", content =>
            {
                var water = new ShapeCollection();
                // ScaleX and ScaleY are half sizes, so the water spans X -30 to 30 and Y -12 to
                // -8.
                water.AxisAlignedRectangles.Add(new AxisAlignedRectangle { ScaleX = 30, ScaleY = 2, Position = new Vector3(0, -10, 0) });
                FlatRedBallServices.AddNonDisposable("Content/Levels/Pegs/WaterCollision.shcx", water, content);
            }, "Avery", "Blake");
            VictoryCondition.ReviveOnDeath = true;
            // The player is put at the centre of the water.
            arena.Players[0].Position = new Vector3(0, -10, 0);
            game.Step();

            arena.Level.LevelLogic.Activity();
            Assert.False(arena.Players[0].IsAlive);
            Assert.True(GameData.Players[0].Dead);
            // In respawn mode a drowned player's spawn timer starts.
            Assert.True(arena.Players[0].playerSpawnTimer.Enabled);
            // Only the player in the water is affected.
            Assert.True(arena.Players[1].IsAlive);
        }
    }
}
