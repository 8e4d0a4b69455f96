using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using FlatRedBall;
using FlatRedBall.Graphics;
using Tap.Entities;
using Tap.Global;
using Tap.Utilities.Audio;
using Tap.Utilities.Logic;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using Color = Microsoft.Xna.Framework.Color;

#if FRB_MDX
using Vector3 = Microsoft.DirectX.Vector3;
#else
using Vector3 = Microsoft.Xna.Framework.Vector3;
#endif

#if ANDROID || IOS
using Keys = FlatRedBall.Input.Keys;
#endif

using FlatRedBall.Input;
using Tap.Data;

namespace Tap.Levels
{
    public class Pegs : ILevelLogic
    {
        #region Properties

        public LevelLoader Level { get; set; }
        public AxisAlignedRectangle Water { get; set; }

        ShapeCollection waterCollision { get; set; }
        FlatRedBall.Graphics.Particle.EmitterList splashEmitter { get; set; }

        #endregion

        #region Methods


        public void Initialize(LevelLoader level, string contentManagerName)
        {
            Level = level;
            Water = Level.Collision.AxisAlignedRectangles.FindByName("Water");

            waterCollision = FlatRedBallServices.Load<ShapeCollection>(Path.Combine(Level.Folder, "WaterCollision.shcx"), contentManagerName);
            splashEmitter = FlatRedBallServices.Load<FlatRedBall.Graphics.Particle.EmitterList>(Path.Combine(Level.Folder, "SplashEmitter.emix"), contentManagerName);
        }

        public void Reset()
        {
        }

        public void Activity()
        {
            foreach (BasePlayer player in Level.Players)
            {
                if (player.Collision.CollideAgainst(waterCollision) && player.IsAlive)
                {
                    player.DieSilent();

                    SoundPlayer.PlayCue("Drown");
                    splashEmitter[0].Position = player.Position;
                    splashEmitter[1].Position = player.Position;
                    splashEmitter[0].Emit();
                    splashEmitter[1].Emit();

                    if (Utilities.Game.VictoryCondition.ReviveOnDeath)
                    {
                        Global.Player killingPlayer = GameData.Players.First(p => p.PlayerNumber == player.PlayerNumber);

                        if (killingPlayer.KillScore > 0)
                            killingPlayer.KillScore -= 1;

                        Log.WriteLine( string.Format( "Player {0} has {1} kills", killingPlayer.Name, killingPlayer.KillScore ) );

                        if (player.Parent == null && !player.playerSpawnTimer.Enabled)
                            player.StartPlayerRespawnTimer(Level.PlayerSpawns[random.Next(Level.PlayerSpawns.Count)]);
                    }
                }
            }

            foreach (BaseWeapon weapon in Level.Weapons)
            {
                if (weapon.Collision.CollideAgainst(waterCollision))
                {
                    weapon.StartWeaponRespawnTimer(Level.PlayerSpawns[random.Next(Level.PlayerSpawns.Count)]);
                }
            }
        }

        public void Destroy()
        {
        }


        readonly Random random = new Random((int)DateTime.Now.Ticks);

        #endregion
    }
}
