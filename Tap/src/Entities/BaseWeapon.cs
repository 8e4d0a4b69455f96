/*
 * Controls a thrown weapon. It loads shared scene and collision content and clones its own
 * visuals, collision circle and emitters. Each frame, Activity advances the respawn timer, bounces
 * the weapon off level and forcefield shapes, and emits trail particles. Fire launches it from a
 * player, Bounce counts hits until ExpireWeapon ends the throw, and Go drops it straight down. A
 * lost weapon arms a timer whose handler moves it to a stored position and calls Go, while
 * PowerupFreeze stores and zeroes its motion until PowerupUnFreeze restores it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Math;
using FlatRedBall.Math.Geometry;
using Tap.Global;
using Tap.Powerups;
using Tap.Utilities.Audio;

namespace Tap.Entities
{
    public class BaseWeapon : FlatRedBall.PositionedObject
    {
        #region Variables

        /// <summary>
        /// Compared against weaponName to add the continuous flame particle and to resize it under
        /// quad damage.
        /// </summary>
        private const string FirestaffName = "firestaff";

        private static string ContentManagerName { get; set; }

        /// <summary>
        /// Kept so the cue can be stopped when the weapon expires, and disposed on the next
        /// quad-damage Fire or on Destroy.
        /// </summary>
        private Microsoft.Xna.Framework.Audio.Cue quadDamageSound;

        /// <summary>
        /// Passed to every bounce collision: Go sets 0, Fire sets 1 for a full bounce, and Bounce
        /// lowers it by 0.05 on each slow hit.
        /// </summary>
        private float elasticity;
        /// <summary>
        /// Last position, used by CustomActivity to restore X or Y when either becomes NaN.
        /// </summary>
        private Vector2 lastPosition;

        /// <summary>
        /// Set by ApplyQuadDamage; WeaponLost and ExpireWeapon clear it and halve the visual scale
        /// back.
        /// </summary>
        public bool QuadDamage;
        private Scene visuals;
        public FlatRedBall.Math.Geometry.Circle Collision
        {
            get { return mCollision; }
        }

        /// <summary>
        /// Level shapes the weapon bounces off each frame; this must be set before Activity runs.
        /// </summary>
        public FlatRedBall.Math.Geometry.ShapeCollection LevelCollision { private get; set; }
        private FlatRedBall.Math.Geometry.ShapeCollection collisionFile;
        private FlatRedBall.Graphics.Particle.EmitterList impactParticle;
        private FlatRedBall.Graphics.Particle.EmitterList deathEmitterList;

        /// <summary>
        /// True when the last level collision pushed the weapon upward, so it rests on top of
        /// something; updated only while not in action.
        /// </summary>
        public bool IsOnGround;
        /// <summary>
        /// Bounce expires the weapon once it reads a value above 5, then increments the count.
        /// Starting at 5, the first bounce survives and the second expires; starting at -1, seven
        /// bounces survive.
        /// </summary>
        public int BounceCount;
        /// <summary>
        /// True from Fire until ExpireWeapon or WeaponLost; while false, CustomActivity only emits
        /// the ready particle.
        /// </summary>
        public bool IsInAction;

        public int OriginatingPlayerNumber;

        /// <summary>
        /// While null, the quad-damage trail is never chosen.
        /// </summary>
        public BasePlayer FiringPlayer;

        /// <summary>
        /// Multiplied by the shooting vector in Fire; Initialize, WeaponLost and ExpireWeapon reset
        /// it to 20.
        /// </summary>
        public float MovementSpeed = 25.0f;
        public float RotationSpeed = 20.0f;

        public int ParticleIndex;

        public FlatRedBall.Scene VisibleRepresentation;

        private FlatRedBall.Math.Geometry.Circle mCollision;

        /// <summary>
        /// Optional; when set, a held weapon touching these shapes is knocked out of its holder and
        /// fired.
        /// </summary>
        public FlatRedBall.Math.Geometry.ShapeCollection AdditionalCollision;

        public string weaponName;

        public bool IsPowerupFrozen;

        private Microsoft.Xna.Framework.Vector3 FrozenVelocity;
        private Microsoft.Xna.Framework.Vector3 FrozenAcceleration;
        private float FrozenRotationSpeed;
        private float FrozenRotationVelocity;
        #endregion

        #region Weapon Spawn Timer

        /// <summary>
        /// Advances only when CustomActivity calls Update, so the respawn delay counts only while
        /// Activity runs.
        /// </summary>
        public Tap.Global.Timer weaponSpawnTimer;

        #endregion

        private Vector3 respawnPosition;

        #region Initialize



        // Constructor passing the contentManagerName isn't quite standard for FlatRedBall, but it's used here because
        // the weapon loads its content through "LoadStaticContent" with that content manager.
        public BaseWeapon(string contentManagerName, bool addToManagers, string weaponName) 
        {
            ContentManagerName = contentManagerName;
            
            // This needs to happen before initialize so that there is a Particle List.
            impactParticle = FlatRedBallServices.Load<FlatRedBall.Graphics.Particle.EmitterList>(
                @"Content/Entities/NinjaStar/ImpactParticle.emix", ContentManagerName).Clone();

            
            this.weaponName = weaponName;
            Initialize(addToManagers);
        }

        private void Initialize(bool addToManagers)
        {
            

            // Must run first because it fills visuals and collisionFile. These are cloned below,
            // so each weapon owns its own scene and circle while the loaded files stay shared.
            LoadStaticContent(ContentManagerName);
            VisibleRepresentation = visuals.Clone();
            mCollision = collisionFile.Circles.FindByName("Circle1").Clone();
            weaponSpawnTimer = new Tap.Global.Timer() { Interval = 5 * 1000 };


            FrozenAcceleration = new Microsoft.Xna.Framework.Vector3();
            FrozenVelocity = new Microsoft.Xna.Framework.Vector3();

            // Set the movementSpeed to default since its for powerup
            MovementSpeed = 20f;



            IsOnGround = false;
            BounceCount = 0;
            IsInAction = false;
            RotationSpeed = 20f;

            // Emitters are attached and collision is registered only through AddToManagers, so a
            // weapon built with false has neither until that is called.
            if (addToManagers)
            {
                AddToManagers();
            }
        }


        /// <summary>
        /// Attaches every cloned impact emitter to the weapon, shifted 0.4 along relative X. The
        /// weapon's spin and motion do not affect particle rotation or emission velocity. Timed
        /// emission is switched on for TimedEmit.
        /// </summary>
        private void CustomInitialize()
        {
            foreach (var e in impactParticle)
            {
                e.RotationChangesParticleRotation = false;
                e.ParentVelocityChangesEmissionVelocity = false;
                e.AttachTo(this, false);
                e.RelativePosition.X += 0.4f;
                e.TimedEmission = true;
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Drops the weapon straight down: horizontal motion and spin stop, gravity is -30,
        /// downward speed equals MovementSpeed, and elasticity is 0.
        /// </summary>
        public void Go()
        {
            XAcceleration = 0;
            XVelocity = 0;
            ZAcceleration = 0;
            YAcceleration = -30;

            BounceCount = 5;
            elasticity = 0;

            RotationZVelocity = 0.0f;
            YVelocity = -MovementSpeed;

            if(IsPowerupFrozen)
            {
                PowerupUnFreeze();
            }

            // OriginatingPlayerNumber must be a valid index into the death emitter list.
            deathEmitterList[OriginatingPlayerNumber].X = X;
            deathEmitterList[OriginatingPlayerNumber].Y = Y;
            deathEmitterList[OriginatingPlayerNumber].Emit();

            // Removes the handler along with stopping, so a later StartWeaponRespawnTimer does not
            // subscribe it twice.
            if (weaponSpawnTimer.Enabled)
            {
                weaponSpawnTimer.Stop();
                weaponSpawnTimer.Elapsed -= WeaponSpawnTimerElapsed;
            }
        }

        private void CustomActivity()
        {
            weaponSpawnTimer.Update(FlatRedBall.TimeManager.LastUpdateGameTime);

            // Guard against positions that have become NaN.
            if (float.IsNaN(X))
                X = lastPosition.X;
            if (float.IsNaN(Y))
                Y = lastPosition.Y;

            // Saved after the repair, so a NaN frame falls back to the previous valid position.
            lastPosition.X = X;
            lastPosition.Y = Y;


            // NOTE: This CollideAgainst signature sucks for a ton of reasons.  We need one that allows you to say
            // how "solid" the other thing is.  This way time freeze can be very soft.
            CollideAgainstStaticWorld(LevelCollision);
            if (AdditionalCollision != null)
                CollideAgainstForcefield(AdditionalCollision);


            // An idle weapon skips trail and gravity work. Emitter 14 is the ready particle, shown
            // only while it rests on the ground and is not held.
            if (!IsInAction)
            {
                // Spawn the 'ready' particle here.

                if (IsOnGround && Parent == null)
                {
                    impactParticle[14].TimedEmit();
                }

                return;
            }

            // Emitter 7 is used only for a quad-damage weapon with a known firing player;
            // otherwise the trail is the emitter at ParticleIndex.
            if(FiringPlayer == null)
            {
                impactParticle[ParticleIndex].TimedEmit();
            }
            else if (QuadDamage)
            {
                impactParticle[7].TimedEmit();
            }
            else
            {
                impactParticle[ParticleIndex].TimedEmit();
            }


            // Spawn continuous fire particle when firestaff weapon is fired
            if (weaponName == FirestaffName)
                impactParticle[9].TimedEmit();

            // set the gravity of the star based on how fast it's moving
            // the slower it goes, the more curved it gets
            if (IsPowerupFrozen == false && Velocity.Length() < 15 && Velocity.Length() > 0)
                YAcceleration = -30f + Velocity.Length() * 2f;

            if (IsInAction == false && IsPowerupFrozen == false && YAcceleration > -30f)
            {
                if (Parent == null)
                    YAcceleration = -30f;
            }


        }

        /// <summary>
        /// Resets the given weapon to an idle, unspun state and undoes the doubled quad-damage
        /// scale. The respawn timer it arms belongs to the instance this is called on.
        /// </summary>
        public void WeaponLost(BaseWeapon weapon, Vector3 respawnPosition)
        {    
            
            weapon.XVelocity = 0.0f;
            weapon.BounceCount = 5;
            weapon.YVelocity = 0.0f;
            weapon.YAcceleration = 0;
            weapon.IsInAction = false;
            weapon.MovementSpeed = 20f;
            weapon.ParticleIndex = 0;
            weapon.RotationZVelocity = 0;
            weapon.RotationZ = 0;

            if (weapon.QuadDamage)
            {
                weapon.VisibleRepresentation.ScalePositionsAndScales(0.5f);
                weapon.QuadDamage = false;
            }


            StartWeaponRespawnTimer(respawnPosition);

        }

        /// <summary>
        /// The position is always recorded, but the handler is subscribed and the timer started
        /// only when it is not running, so repeated calls move the target without adding a second
        /// handler.
        /// </summary>
        public void StartWeaponRespawnTimer(Vector3 respawnPosition)
        {
            this.respawnPosition = respawnPosition;
            if (!weaponSpawnTimer.Enabled)
            {
                weaponSpawnTimer.Elapsed += WeaponSpawnTimerElapsed;
                weaponSpawnTimer.Start();
            }

        }

        public void StopWeaponRespawnTimer()
        {
            if (weaponSpawnTimer.Enabled)
            {
                weaponSpawnTimer.Elapsed -= WeaponSpawnTimerElapsed;
                weaponSpawnTimer.Stop();
            }
        }

        /// <summary>
        /// Runs once per arming: it unsubscribes and stops the timer, moves the weapon to the
        /// stored X and Y with Z unchanged, then drops it with Go.
        /// </summary>
        private void WeaponSpawnTimerElapsed(object sender, EventArgs e)
        {

            weaponSpawnTimer.Elapsed -= WeaponSpawnTimerElapsed;
            weaponSpawnTimer.Stop();

            Position.X = respawnPosition.X;
            Position.Y = respawnPosition.Y;

            Go();
            

        }

        #endregion

        #region Do Nothing

        private static void CustomDestroy()
        {


        }

        #endregion


        /// <summary>
        /// Consumes the player's Damage powerup, detaches the weapon and launches it along the
        /// shooting vector with no gravity and full elasticity. CustomActivity then adds gravity as
        /// the weapon slows; at speed 10 it is -30 + 10 * 2 = -10. With quad damage the speed is
        /// scaled first, so 20 becomes 14.
        /// </summary>
        public void Fire(BasePlayer player, int bounceCount)
        {

            var damagePowerup = player.Powerups.FirstOrDefault(p => p.Name.Equals("Damage"));
            
            if(damagePowerup != null)
            {
                player.RemovePowerup(damagePowerup);             
            }


            FiringPlayer = player;
            
            Detach();

            elasticity = 1f;
            BounceCount = bounceCount;
            // Someone standing still shouldn't send star in 0 direction
            if (FiringPlayer.ShootingVector.X == 0 && FiringPlayer.ShootingVector.Y == 0)
            {
                // A RotationY of 0 counts as facing left. The player's own vector is changed, so
                // this fallback stays with them.
                if (FiringPlayer.RotationY == 0)
                    FiringPlayer.ShootingVector.X = -1;
                else
                    FiringPlayer.ShootingVector.X = 1;
            }
            // Modify the default movement speed to accommodate changes to default.
            
            if(QuadDamage)
            {
                MovementSpeed *= 0.7f; // --> 20 = 0.7 --  0.6 was too fast --=> 18 = .9   ==> 15 = 0.75

                // If Quad damage, play the 'Fire' cue.

                if (quadDamageSound != null)
                {
                    // The previous cue is stopped and disposed before the new one replaces it.
                    quadDamageSound.Stop(AudioStopOptions.Immediate);
                    quadDamageSound.Dispose();
                }
                quadDamageSound = SoundPlayer.GetCue("Fire");
                quadDamageSound.Play();
          
            }

            XVelocity = MovementSpeed * FiringPlayer.ShootingVector.X;
            YVelocity = MovementSpeed * FiringPlayer.ShootingVector.Y;
            RotationZVelocity = -RotationSpeed;
            IsInAction = true;
            YAcceleration = 0;

            // Only the first powerup is checked, so a TimeFreeze held behind another powerup does
            // not freeze the shot.
            if (player.Powerups.Count > 0)
            {
                if (player.Powerups[0].Name == "TimeFreeze")
                {
                    PowerupFreeze();
                }

            }
        }

        /// <summary>
        /// Does nothing if already frozen or still attached. Only X and Y of velocity and
        /// acceleration are zeroed, while the saved copies keep all three components.
        /// </summary>
        public void PowerupFreeze()
        {
            if (!IsPowerupFrozen)
            {
                if (Parent == null)
                {
                    IsPowerupFrozen = true;
                    FrozenVelocity = Velocity;
                    Velocity.X = 0.0f;
                    Velocity.Y = 0.0f;
                    FrozenAcceleration = Acceleration;
                    Acceleration.X = 0.0f;
                    Acceleration.Y = 0.0f;
                    FrozenRotationVelocity = RotationZVelocity;
                    RotationZVelocity = 0.0f;
                    FrozenRotationSpeed = RotationSpeed;
                    RotationSpeed = 0.0f;
                }
            }

        }

        public void PowerupUnFreeze()
        {
            if (IsPowerupFrozen)
            {
                IsPowerupFrozen = false;
                Velocity = FrozenVelocity;
                Acceleration = FrozenAcceleration;
                RotationSpeed = FrozenRotationSpeed;
                RotationZVelocity = FrozenRotationVelocity;

            }
        }

        /// <summary>
        /// A flying weapon bounces and counts the hit; an idle one only refreshes IsOnGround.
        /// </summary>
        private void CollideAgainstStaticWorld(FlatRedBall.Math.Geometry.ShapeCollection worldCollision)
        {
            if (Collision.CollideAgainstBounce(worldCollision, 0, 1, elasticity))
            {
                if (IsInAction) Bounce();
                else
                {
                    IsOnGround = Collision.LastMoveCollisionReposition.Y > 0;
                }
            }
        }

        /// <summary>
        /// A held weapon is knocked loose and fired with bounce count -1 unless its holder's first
        /// powerup is TimeFreeze. The cast requires Parent to be a BasePlayer.
        /// </summary>
        private void CollideAgainstForcefield(FlatRedBall.Math.Geometry.ShapeCollection worldCollision)
        {
            if (Collision.CollideAgainstBounce(worldCollision, 0, 1, elasticity))
            {
                if (IsInAction) Bounce();
                else if (Parent != null)
                {
                    FiringPlayer = (BasePlayer)Parent;

                    if(FiringPlayer.Powerups.Count > 0)
                    {
                        if (FiringPlayer.Powerups[0].Name == "TimeFreeze")
                        {
                            return;
                        }
                    }

                    Detach();
                    FiringPlayer.HasWeapon = false;

                    Fire(FiringPlayer, -1);

                    // Someone standing still shouldn't send star in 0 direction
                    if (FiringPlayer.ShootingVector.X == 0 && FiringPlayer.ShootingVector.Y == 0)
                    {
                        if (FiringPlayer.RotationY == 0)
                            FiringPlayer.ShootingVector.X = -1;
                        else
                            FiringPlayer.ShootingVector.X = 1;
                    }

                    XVelocity = MovementSpeed * FiringPlayer.ShootingVector.X;
                    YVelocity = MovementSpeed * FiringPlayer.ShootingVector.Y;
                    RotationZVelocity = -RotationSpeed;
                }
            }
        }

        /// <summary>
        /// Spins the weapon against its horizontal travel and expires it past the bounce limit.
        /// Below speed 10, each bounce lowers elasticity by 0.05.
        /// </summary>
        public void Bounce()
        {
            SoundPlayer.PlayCue("Bounce");
            impactParticle[8].Emit();

            if (XVelocity > 0)
                RotationZVelocity = -RotationSpeed;
            else
                RotationZVelocity = RotationSpeed;

            if (BounceCount++ > 5)
            {
                ExpireWeapon();
            }
            if (Velocity.Length() < 10f)
            {
                elasticity -= 0.05f;
            }



        }

        /// <summary>
        /// Only a flying weapon tests others, and only against other flying weapons, using equal
        /// masses and full elasticity. Each hit counts as a bounce for this weapon.
        /// </summary>
        public void Bash(System.Collections.Generic.IEnumerable<BaseWeapon> weapons)
        {
            if (!IsInAction)
                return;

            foreach (var weapon in weapons)
            {
                // I'm adding another qualifier here to check if other weapon is in action.
                // this will solve the problem of weapons hitting other weapons on the ground.
                if (weapon.IsInAction && weapon != this &&
                    Collision.CollideAgainstBounce(weapon.Collision, 0.5f, 0.5f, 1))
                {
                    Bounce();
                }
            }
        }

        /// <summary>
        /// Ends a throw: the weapon falls at -25 with no spin, and speed, particle and elasticity
        /// are reset. Quad-damage state is undone by stopping the cue, halving the visuals and
        /// shrinking the firestaff flame.
        /// </summary>
        public void ExpireWeapon()
        {
            XVelocity = 0.0f;
            BounceCount = 5;
            YVelocity = -25f;
            YAcceleration = -25f;
            RotationZVelocity = 0;
            RotationZ = 0;
            MovementSpeed = 20f;
            elasticity = 0;

            IsInAction = false;

            ParticleIndex = 0;

            if(QuadDamage)
            {
                if (quadDamageSound != null)
                    quadDamageSound.Stop(AudioStopOptions.Immediate);

                VisibleRepresentation.ScalePositionsAndScales(0.5f);

                    if (weaponName == FirestaffName)
                    {
                        if (impactParticle[9].Parent == null)
                            impactParticle.AttachTo(this, true);
                        impactParticle[9].RelativePosition.Y = 0.5f;
                        impactParticle[9].RelativePosition.X = 0.5f;
                        impactParticle[9].ScaleX = .2f;
                        impactParticle[9].ScaleY = .2f;
                    }

                QuadDamage = false;
            }


        }

        /// <summary>
        /// Attaches the emitters first if they are detached; the halving in ExpireWeapon and
        /// WeaponLost restores the scale.
        /// </summary>
        public void ApplyQuadDamage()
        {
            QuadDamage = true;
            VisibleRepresentation.ScalePositionsAndScales(2f);
            if (weaponName == FirestaffName)
            {
                if (impactParticle[9].Parent == null)
                    impactParticle.AttachTo(this, true);
                impactParticle[9].RelativePosition.Y = 1f;
                impactParticle[9].RelativePosition.X = 1f;
                impactParticle[9].ScaleX = .4f;
                impactParticle[9].ScaleY = .4f;
            }
        }


        

        #region Model Specific Loading



        /// <summary>
        /// Registers the weapon, its scene and its hidden collision circle, attaches them, then
        /// attaches the emitters through CustomInitialize.
        /// </summary>
        public void AddToManagers()
        {
            FlatRedBall.SpriteManager.AddPositionedObject(this);
            VisibleRepresentation.AddToManagers();
            VisibleRepresentation.AttachTo(this, true);

            // Add Collision
            FlatRedBall.Math.Geometry.ShapeManager.AddCircle(mCollision);
            mCollision.AttachTo(this, true);
            mCollision.Visible = false;
            CustomInitialize();
        }

        /// <summary>
        /// Must be called every frame, since it drives the respawn timer, collisions and particles.
        /// </summary>
        public void Activity()
        {
            CustomActivity();
            
        }

        /// <summary>
        /// Unregisters what AddToManagers added plus the emitters, and disposes any quad-damage
        /// cue.
        /// </summary>
        public void Destroy()
        {
            FlatRedBall.SpriteManager.RemovePositionedObject(this);

            impactParticle.RemoveFromManagers();
            VisibleRepresentation.RemoveFromManagers();

            FlatRedBall.Math.Geometry.ShapeManager.Remove(Collision);
            FlatRedBall.Math.Geometry.ShapeManager.Remove(mCollision);

            CustomDestroy();

            if (quadDamageSound != null)
                quadDamageSound.Dispose();
        }

        /// <summary>
        /// Loads the scene and collision file once per content manager and registers them as
        /// non-disposable, so later weapons reuse them. The death emitter list is loaded on every
        /// call.
        /// </summary>
        private void LoadStaticContent(string contentManagerName)
        {
            ContentManagerName = contentManagerName;
            if (!FlatRedBallServices.IsLoaded<FlatRedBall.Scene>(@"Content/Entities/NinjaStar/Visuals", ContentManagerName))
            {
                visuals = FlatRedBallServices.Load<FlatRedBall.Scene>(@"Content/Entities/NinjaStar/Visuals", ContentManagerName);
                FlatRedBallServices.AddNonDisposable(@"Content/Entities/NinjaStar/Visuals", visuals, ContentManagerName);
            }
            else
                visuals = FlatRedBallServices.GetNonDisposable<FlatRedBall.Scene>(@"Content/Entities/NinjaStar/Visuals", ContentManagerName);
            if (!FlatRedBallServices.IsLoaded<FlatRedBall.Math.Geometry.ShapeCollection>(@"Content/Entities/NinjaStar/CollisionFile", ContentManagerName))
            {
                collisionFile = FlatRedBallServices.Load<FlatRedBall.Math.Geometry.ShapeCollection>(@"Content/Entities/NinjaStar/CollisionFile", ContentManagerName);
                FlatRedBallServices.AddNonDisposable(@"Content/Entities/NinjaStar/CollisionFile", collisionFile, ContentManagerName);
            }
            else
                collisionFile = FlatRedBallServices.GetNonDisposable<FlatRedBall.Math.Geometry.ShapeCollection>(@"Content/Entities/NinjaStar/CollisionFile", ContentManagerName);

            deathEmitterList = FlatRedBallServices.Load<FlatRedBall.Graphics.Particle.EmitterList>(@"Content/Entities/BasePlayer/DeathEmitterList.emix", ContentManagerName);

        }
        #endregion
    }
}
