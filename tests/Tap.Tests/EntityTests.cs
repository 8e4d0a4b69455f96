/*
 * Runs the game's players, weapons, powerups, character picker and camera helper through xUnit
 * facts; most build a fresh GameRunner and an Arena on the SpaceStation level with one or two
 * named characters. Time moves only through Arena.Step, a count of frames. Input goes through
 * Hold, which puts keys into the list that GameRunner.MonoGameKeys returns, and only for the
 * frames it steps. Some facts call Arena.Go and step before acting, while others call entity
 * methods such as Die, Fire or Apply directly. GameData is static and outlives each fact, so the
 * camera fact sets the overscan back to 0 after using it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlatRedBall;
using FlatRedBall.Math.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tap.Data;
using Tap.Entities;
using Tap.Global;
using Tap.Powerups;
using Tap.Utilities.Camera;
using Xunit;

namespace Tap.Tests
{
    /// <summary>Players, weapons, powerups, the character picker and the camera.</summary>
    public class EntityTests
    {
        /// <summary>
        /// Adds the keys to the held-key list, steps the given frames, then removes one copy of
        /// each key. A key that was already held before the call therefore stays held, and the keys
        /// this call added are released before the next step.
        /// </summary>
        private static void Hold(Arena arena, int frames, params Keys[] keys)
        {
            var held = GameRunner.MonoGameKeys();
            held.AddRange(keys);
            arena.Step(frames);
            foreach (Keys key in keys)
                held.Remove(key);
        }

        [Fact]
        public void APlayerLandsOnTheFloorWalksAndJumps()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery");
            BasePlayer player = arena.Players[0];
            // After Go, 60 steps give the player time to come to rest; the fact expects it
            // standing within 0.05 of Y = 0.
            arena.Go();
            arena.Step(60);
            Assert.InRange(player.Y, -0.05f, 0.05f);

            float x = player.X;
            Hold(arena, 10, Keys.Right);
            Assert.True(player.X > x);
            // One frame of Up starts the jump, and by 5 frames later the player must be more than
            // 0.3 above the floor.
            Hold(arena, 1, Keys.Up);
            arena.Step(5);
            Assert.True(player.Y > 0.3f);
        }

        [Fact]
        public void DyingDropsTheWeaponAndThePowerupsAndSignals()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery");
            BasePlayer player = arena.Players[0];
            BaseWeapon weapon = arena.Weapons[0];
            // The player starts out holding the weapon and carrying a Speed powerup, so the death
            // has both to drop.
            Arena.PickUp(player, weapon);
            new Speed().Apply(player);
            bool signalled = false;
            player.SignalDeath += (sender, args) => signalled = true;

            player.Die();
            Assert.False(player.IsAlive);
            Assert.True(GameData.Players[0].Dead);
            Assert.False(player.HasWeapon);
            Assert.Null(weapon.Parent);
            Assert.Empty(player.Powerups);
            // Speed raises the player's speed to 20, as the Mass and Speed fact shows, so 10 here
            // proves the powerup was undone and not just removed from the list.
            Assert.Equal(10, player.Speed);
            // The sprite named "player" in the visible scene must switch to the "Die" chain on
            // death and back to "Idle" on Revive.
            Assert.Equal("Die", player.VisibleRepresentation.Sprites.FindByName("player").CurrentChainName);
            Assert.True(signalled);

            player.Revive();
            Assert.True(player.IsAlive);
            Assert.False(GameData.Players[0].Dead);
            Assert.Equal("Idle", player.VisibleRepresentation.Sprites.FindByName("player").CurrentChainName);
        }

        [Fact]
        public void FallingOffEndsInDeathAfterItsTime()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery");
            BasePlayer player = arena.Players[0];
            // Go is not called here, yet the fall still runs on Step. The two checks bound the
            // fall: the player is still alive after 165 steps and dead, no longer falling, by 175.
            player.StartFalling();
            Assert.True(player.IsFalling);
            arena.Step(165);
            Assert.True(player.IsAlive);
            arena.Step(10);
            Assert.False(player.IsAlive);
            Assert.False(player.IsFalling);
        }

        [Fact]
        public void AFrozenPlayerHoldsStillUntilUnfrozen()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery");
            BasePlayer player = arena.Players[0];
            // The velocity is set before the freeze so that PowerupUnFreeze can be checked for
            // giving back exactly (3, 4, 0).
            player.Velocity = new Vector3(3, 4, 0);
            player.PowerupFreeze();
            Assert.Equal(Vector3.Zero, player.Velocity);
            // While frozen the mass is 1000 against the normal 1, and 5 frames of Right leave
            // XVelocity at 0.
            Assert.Equal(1000, player.Mass);
            Hold(arena, 5, Keys.Right);
            Assert.Equal(0, player.XVelocity);

            player.PowerupUnFreeze();
            Assert.Equal(new Vector3(3, 4, 0), player.Velocity);
            Assert.Equal(1, player.Mass);
        }

        [Fact]
        public void ThrowingSendsTheWeaponWhereThePlayerAims()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery");
            BasePlayer player = arena.Players[0];
            BaseWeapon weapon = arena.Weapons[0];
            arena.Go();
            arena.Step(30);
            Arena.PickUp(player, weapon);

            // Fire and Up held for 12 frames throw the weapon straight up: it leaves the hand,
            // records the thrower, and has no sideways speed.
            Hold(arena, 12, Keys.RightControl, Keys.Up);
            Assert.True(weapon.IsInAction);
            Assert.Null(weapon.Parent);
            Assert.Same(player, weapon.FiringPlayer);
            Assert.False(player.HasWeapon);
            Assert.Equal(0, weapon.XVelocity);
            Assert.True(weapon.Y > player.Y);
        }

        [Fact]
        public void DyingInTheThrowLeavesTheNextWeaponInHand()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery");
            BasePlayer player = arena.Players[0];
            BaseWeapon weapon = arena.Weapons[0];
            arena.Go();
            arena.Step(30);
            Arena.PickUp(player, weapon);
            // A single frame of the fire key starts a throw that the death at once interrupts.
            // After the revive the same weapon is picked up again, and 12 more steps must not
            // throw it: the earlier throw must not carry over into the new hold.
            Hold(arena, 1, Keys.RightControl);
            player.Die();
            arena.Step(12);

            player.Revive();
            Arena.PickUp(player, weapon);
            arena.Step(12);
            Assert.True(player.HasWeapon);
            Assert.False(weapon.IsInAction);
        }

        [Fact]
        public void StandingStillThrowsTheWayThePlayerFaces()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery");
            BasePlayer player = arena.Players[0];
            // With no aim, the default player throws toward -X at 20. Turning it round with
            // RotationY = π and clearing ShootingVector sends the throw toward +X at the same
            // speed.
            arena.Weapons[0].Fire(player, 0);
            Assert.Equal(-20, arena.Weapons[0].XVelocity);

            player.RotationY = MathHelper.Pi;
            player.ShootingVector = Vector2.Zero;
            arena.Weapons[0].Fire(player, 0);
            Assert.Equal(20, arena.Weapons[0].XVelocity);
        }

        [Fact]
        public void BouncesWearAThrownWeaponOut()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery");
            BaseWeapon weapon = arena.Weapons[0];
            weapon.Fire(arena.Players[0], 0);
            // Six bounces leave the thrown weapon in action; the seventh ends the throw and it
            // drops with YVelocity -25.
            for (int i = 0; i < 6; i++)
                weapon.Bounce();
            Assert.True(weapon.IsInAction);
            weapon.Bounce();
            Assert.False(weapon.IsInAction);
            Assert.Equal(-25, weapon.YVelocity);
        }

        [Fact]
        public void QuadDamageMakesTheWeaponBigAndSlowUntilItExpires()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery");
            BaseWeapon weapon = arena.Weapons[0];
            // The weapon's scene holds exactly one sprite, and Single throws if it has any other
            // count.
            Sprite star = weapon.VisibleRepresentation.Sprites.Single();
            weapon.ApplyQuadDamage();
            Assert.Equal(2, star.ScaleX);
            weapon.Fire(arena.Players[0], 0);
            // Quad damage slows the throw from 20 to 14, that is 0.7 of the usual speed, compared
            // to 3 decimal places.
            Assert.Equal(-14, weapon.XVelocity, 3);

            weapon.ExpireWeapon();
            Assert.False(weapon.QuadDamage);
            Assert.Equal(1, star.ScaleX);
        }

        [Fact]
        public void ShieldAndDamageLastUntilUsed()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery");
            BasePlayer player = arena.Players[0];
            var shield = new Shield();
            shield.Apply(player);
            Assert.True(player.HasShield);
            // RemovePowerup(false) must both take the shield off and drop it from the player's
            // list.
            shield.RemovePowerup(false);
            Assert.False(player.HasShield);
            Assert.Empty(player.Powerups);

            new Damage().Apply(player);
            Assert.Equal("Damage", player.Powerups.Single().Name);
            // Damage stays in the list until a throw uses it, and firing once consumes it.
            arena.Weapons[0].Fire(player, 0);
            Assert.Empty(player.Powerups);

            Arena.PickUp(player, arena.Weapons[0]);
            // With a weapon already in hand, Damage goes straight onto the weapon as quad damage
            // and never enters the player's list.
            new Damage().Apply(player);
            Assert.True(arena.Weapons[0].QuadDamage);
            Assert.Empty(player.Powerups);
        }

        [Fact]
        public void MassAndSpeedWearOffOnTheirTimers()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery", "Blake");
            BasePlayer heavy = arena.Players[0];
            BasePlayer fast = arena.Players[1];
            new Mass().Apply(heavy);
            new Speed().Apply(fast);
            // Mass gives mass 20, a sprite scale of 1.5 and a shield; Speed doubles the speed from
            // 10 to 20.
            Assert.Equal(20, heavy.Mass);
            Assert.Equal(1.5f, heavy.VisibleRepresentation.Sprites[0].ScaleX);
            Assert.True(heavy.HasShield);
            Assert.Equal(20, fast.Speed);

            // 905 steps are enough for Speed to wear off but not Mass. After another 900, 1805 in
            // all, Mass is gone too, so Mass lasts longer than 905 steps and at most 1805.
            arena.Step(15 * 60 + 5);
            Assert.Equal(10, fast.Speed);
            Assert.Empty(fast.Powerups);
            Assert.Equal(20, heavy.Mass);
            arena.Step(15 * 60);
            Assert.Equal(1, heavy.Mass);
            Assert.Equal(1, heavy.VisibleRepresentation.Sprites[0].ScaleX);
            Assert.False(heavy.HasShield);
            Assert.Empty(heavy.Powerups);
        }

        [Fact]
        public void TimeFreezeHoldsEveryoneElseAndTheWeaponsForAWhile()
        {
            var game = new GameRunner();
            var arena = new Arena(game, "SpaceStation", "Avery", "Blake");
            // TimeFreeze is given every player and weapon, yet it must leave the player who
            // applies it free.
            new TimeFreeze(arena.Players, arena.Weapons).Apply(arena.Players[0]);
            Assert.False(arena.Players[0].IsPowerupFrozen);
            Assert.True(arena.Players[1].IsPowerupFrozen);
            Assert.All(arena.Weapons, weapon => Assert.True(weapon.IsPowerupFrozen));

            // After 205 steps everyone is released and the used TimeFreeze is gone from its user's
            // list.
            arena.Step(205);
            Assert.False(arena.Players[1].IsPowerupFrozen);
            Assert.All(arena.Weapons, weapon => Assert.False(weapon.IsPowerupFrozen));
            Assert.Empty(arena.Players[0].Powerups);
        }

        [Fact]
        public void TheCharacterPickerWrapsAndKnowsTheWomen()
        {
            var game = new GameRunner();
            // The picker reads its names from this list, in this order: Avery, Becca, Minna.
            TestContent.CharacterList("Avery", "Becca", "Minna");
            // A null first argument starts the picker on the first name in the list.
            var picker = new CharacterList(null, 1);
            Assert.Equal("Avery", picker.SelectedCharacter);
            Assert.False(picker.IsFemale);

            // Going back from the first name wraps to the last, Minna, and going forward from the
            // last wraps to Avery. Of the three names, only Becca and Minna count as female.
            picker.SelectPreviousCharacter();
            Assert.Equal("Minna", picker.SelectedCharacter);
            Assert.True(picker.IsFemale);
            picker.SelectNextCharacter();
            Assert.Equal("Avery", picker.SelectedCharacter);
            picker.SelectNextCharacter();
            Assert.Equal("Becca", picker.SelectedCharacter);
            Assert.True(picker.IsFemale);

            picker.Confirmed = true;
            // Confirming the choice sets the picker's sprite to ScaleX 3. The last check starts
            // the picker on a named character and expects IsFemale to be right from the start.
            Assert.Equal(3, picker.sprite.ScaleX);
            Assert.True(new CharacterList("Minna", 2).IsFemale);
        }

        [Fact]
        public void TheCameraFitsTheLevelAndEasesTowardThePlayers()
        {
            var camera = new FlatRedBall.Camera("Global");
            // The bounds are 20 by 10 half-sizes centred on (5, 3), so Right is 25 and Top is 13.
            var bounds = new AxisAlignedRectangle { ScaleX = 20, ScaleY = 10, Position = new Vector3(5, 3, 0) };
            var helper = new CameraHelper();
            helper.InitCameraPosition(bounds, camera);
            Assert.Equal(5, camera.X);
            Assert.Equal(3, camera.Y);
            // The fitted Z must show past both the right and top edges at depth 0. Lowering Z by
            // 0.5 must lose that, which pins the fit to within 0.5 of the tightest view.
            Assert.True(camera.AbsoluteRightXEdgeAt(0) > bounds.Right && camera.AbsoluteTopYEdgeAt(0) > bounds.Top);
            float fitted = camera.Z;
            camera.Z -= 0.5f;
            Assert.False(camera.AbsoluteRightXEdgeAt(0) > bounds.Right && camera.AbsoluteTopYEdgeAt(0) > bounds.Top);

            // With 10 percent overscan the fitted Z grows by a factor of 1.1. The static value is
            // set back before the assert, so a failure cannot leave it set for other facts.
            GameData.DisplayOverscanPercent = 10;
            helper.InitCameraPosition(bounds, camera);
            GameData.DisplayOverscanPercent = 0;
            Assert.Equal(fitted * 1.1f, camera.Z, 3);

            var players = new List<PositionedObject> { new PositionedObject { X = -4 }, new PositionedObject { X = 8 } };
            helper.MoveSmoothTo(players, camera, bounds);
            // The players' midpoint is (-4 + 8) / 2 = 2, and one call moves the camera 5 percent
            // of the way there: 5 + (2 - 5) × 0.05 = 4.85.
            Assert.Equal(5 + (2 - 5) * 0.05f, camera.X, 3);

            // Players close together far from the origin are framed as close as players near it.
            var near = new FlatRedBall.Camera("Global") { Position = camera.Position };
            var far = new FlatRedBall.Camera("Global") { Position = camera.Position };
            // Both cameras start at the same position, and each pair stands 2 apart, around 0 and
            // around 21. Equal Z therefore shows that the zoom follows the players' spread, not
            // their distance from the origin.
            helper.MoveSmoothTo(new List<PositionedObject> { new PositionedObject { X = -1 }, new PositionedObject { X = 1 } }, near, bounds);
            helper.MoveSmoothTo(new List<PositionedObject> { new PositionedObject { X = 20 }, new PositionedObject { X = 22 } }, far, bounds);
            Assert.Equal(near.Z, far.Z, 3);
        }
    }
}
