/*
 * Loads one level from its folder under Content/Levels. The constructor loads the compiled scene,
 * collision and forcefield assets, reads named markers out of the scene and the collision shapes,
 * then compiles and initializes the level's script. The scene supplies the camera position, the
 * display name and the spawn lists, and the collision shapes supply the level and camera bounds.
 * Destroy takes all of it back out of the managers, and ReloadScript recompiles the script on the
 * running level.
 */
namespace Tap.Data {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using FlatRedBall;
    using FlatRedBall.Graphics;
    using FlatRedBall.Math;
    using FlatRedBall.Math.Geometry;
    using Microsoft.Xna.Framework;
    using Tap.Entities;
    using Tap.Utilities.Graphics;
    using Tap.Utilities.Logic;

    public class LevelLoader {
        #region Fields

        public const string LevelsFolder = "Content/Levels/";
        /// <summary>
        /// These asset names are appended to the level folder and each starts with a slash, so
        /// LevelsFolder + "Pegs" + levelGraphicsFilename gives Content/Levels/Pegs/Scene.
        /// </summary>
        private const string levelGraphicsFilename = "/Scene";
        private const string levelCollisionFilename = "/Collision";
        private const string levelForcefieldFilename = "/Forcefield";

        public string Folder;
        private readonly string contentManagerName;

        #endregion Fields

        #region Constructors

        public LevelLoader(string levelNameToLoad, string contentManagerName, List<BasePlayer> players, List<BaseWeapon> weapons, List<Powerup> powerups) {
            this.contentManagerName = contentManagerName;
            // Path.Combine keeps the trailing slash of LevelsFolder, so "Pegs" gives
            // Content/Levels/Pegs.
            Folder = Path.Combine(LevelsFolder, levelNameToLoad);
            // The scene loads first because LoadScene also sets Description, DefaultCameraPosition
            // and the three spawn lists, and the script path below needs Description.Name.
            Visuals = LoadScene(levelNameToLoad, contentManagerName);
            Collision = LoadShapeCollection(levelNameToLoad, levelCollisionFilename, contentManagerName);
            Forcefield = LoadShapeCollection(levelNameToLoad, levelForcefieldFilename, contentManagerName);
            Players = players;
            Weapons = weapons;
            Powerups = powerups;
            // The rectangles named Bounds and View are markers. They are kept as properties,
            // hidden, and taken out of Collision's rectangle list, so that list holds only the
            // remaining shapes.
            LevelBounds = Collision.AxisAlignedRectangles.FindByName("Bounds");
            CameraBounds = Collision.AxisAlignedRectangles.FindByName("View");
            LevelBounds.Visible = false;
            CameraBounds.Visible = false;
            Collision.AxisAlignedRectangles.Remove(LevelBounds);
            Collision.AxisAlignedRectangles.Remove(CameraBounds);
            LevelLogicCompiler levelLogic = new LevelLogicCompiler();
            // The script is looked up at Content/Levels/<Description.Name>/Logic.cs. A null result
            // leaves the level without logic, and the null checks here, in Destroy and in
            // ReloadScript skip it.
            LevelLogic = levelLogic.GetLevelLogic(Path.Combine(Path.Combine(LevelsFolder, Description.Name), "Logic.cs"), Description.Name);
            if (LevelLogic != null) {
                // This runs last, so the script receives a loader whose scene, shapes, bounds and
                // spawn lists are already set.
                LevelLogic.Initialize(this, contentManagerName);
            }
        }

        #endregion Constructors

        #region Properties

        public Scene Visuals { get; private set; }

        public ShapeCollection Collision { get; private set; }

        public ShapeCollection Forcefield { get; private set; }

        public LevelDescription Description { get; private set; }

        public Vector3 DefaultCameraPosition { get; private set; }

        public List<BasePlayer> Players { get; private set; }

        public List<BaseWeapon> Weapons { get; private set; }

        public List<Powerup> Powerups { get; private set; }

        public List<Vector3> PlayerSpawns { get; private set; }

        public List<Vector3> WeaponSpawns { get; private set; }

        public List<Vector3> PowerupSpawns { get; private set; }

        public ILevelLogic LevelLogic { get; private set; }

        public AxisAlignedRectangle LevelBounds { get; private set; }

        public AxisAlignedRectangle CameraBounds { get; private set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// The nine-entry list is built on the first call and stored in GameData.LevelDescriptions.
        /// Later calls return that same list instance, including any changes made to it since.
        /// </summary>
        public static IEnumerable<LevelDescription> GetLevelDescriptions(string contentManagerName) {
            if (Tap.Global.GameData.LevelDescriptions != null) {
                return Tap.Global.GameData.LevelDescriptions;
            }
            var levelDescriptions = new List<LevelDescription> {
                new LevelDescription("Eden of Death", "EdenOfDeath"),
                new LevelDescription("Cargo Bay One", "SpaceStation"),
                new LevelDescription("Platforms in Space", "PlatformsInSpace"),
                new LevelDescription("Teleport my Shuriken", "DonkeyKong"),
                new LevelDescription("Precision Jumping", "Pegs"),
                new LevelDescription("Medieval Mayhem", "MedievalMayhem"),
                new LevelDescription("Construction Carnage", "ConstructionCarnage"),
                new LevelDescription("Frozen Shuriken", "Frozen"),
                new LevelDescription("Love from Above", "Vertically")
            };

            Tap.Global.GameData.LevelDescriptions = levelDescriptions;
            return levelDescriptions;
        }

        /// <summary>
        /// Loads the scene at folder + "/Scene" and returns the text display named Name, or null
        /// when that path does not exist. The check uses the path as given, with no .xnb suffix
        /// added.
        /// </summary>
        private static string GetNameFromFile(string folder, string contentManagerName) {
            string path = folder + levelGraphicsFilename;

            if (File.Exists(path)) {
                var tempScene = FlatRedBallServices.Load<Scene>(path, contentManagerName);
                return SceneParser.GetTextDisplay(tempScene, "Name");
            }

            return null;
        }

        private Scene LoadScene(string levelNameToLoad, string contentManagerName) {
            string file = LevelsFolder + levelNameToLoad + levelGraphicsFilename;

            // The content manager takes asset names without the .xnb extension, so only the
            // existence check adds it. If the file is missing, null is returned and Description,
            // DefaultCameraPosition and the spawn lists stay unset.
            if (File.Exists(file + ".xnb")) {
                Scene newScene = FlatRedBallServices.Load<Scene>(file, contentManagerName);
                newScene.AddToManagers();
                // The scene's text objects named Camera and Name, and its sprites named player,
                // weapon and powerup, act as markers for the camera position, the display name and
                // the spawn points.
                DefaultCameraPosition = SceneParser.GetTextPosition(newScene, "Camera");
                Description = new LevelDescription(SceneParser.GetTextDisplay(newScene, "Name"), levelNameToLoad);
                PlayerSpawns = SceneParser.GetSpritePositions(newScene, "player");
                WeaponSpawns = SceneParser.GetSpritePositions(newScene, "weapon");
                PowerupSpawns = SceneParser.GetSpritePositions(newScene, "powerup");
                if (PowerupSpawns.Count == 0) {
                    // With no powerup markers, powerups spawn at the weapon spots. Both properties
                    // then refer to one list object, so a change to one shows in the other.
                    PowerupSpawns = WeaponSpawns;
                }
                return newScene;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the .xnb is missing or the load yields null. Otherwise the shapes are
        /// added to the managers and passed through VisibilityManager's toggle before being
        /// returned.
        /// </summary>
        private static ShapeCollection LoadShapeCollection(string levelName, string filename, string contentManagerName) {
            string file = LevelsFolder + levelName + filename;
            ShapeCollection shapeCollection = null;

            if (File.Exists(file + ".xnb")) {
                shapeCollection = FlatRedBallServices.Load<ShapeCollection>(file, contentManagerName);

                if (shapeCollection != null) {
                    shapeCollection.AddToManagers();
                    VisibilityManager.ToggleShapeCollectionVisibility(shapeCollection);
                }
            }
            return shapeCollection;
        }

        /// <summary>
        /// Reverses the constructor. The bounds are removed from any lists still holding them, the
        /// shapes and the scene leave the managers, the spawn lists are emptied, and then the
        /// script's own Destroy runs. When PowerupSpawns shares WeaponSpawns' list, clearing one
        /// already empties the other.
        /// </summary>
        public void Destroy() {
            LevelBounds.RemoveSelfFromListsBelongingTo();
            CameraBounds.RemoveSelfFromListsBelongingTo();

            if (Collision != null) {
                Collision.RemoveFromManagers();
            }

            if (Visuals != null) {
                SpriteManager.RemoveScene(Visuals, true);
            }

            if (Forcefield != null) {
                Forcefield.RemoveFromManagers();
            }
            PlayerSpawns.Clear();
            WeaponSpawns.Clear();
            PowerupSpawns.Clear();
            if (LevelLogic != null) {
                LevelLogic.Destroy();
            }
        }

        /// <summary>
        /// Recompiles and reinitializes the script for the running level and returns false if any
        /// step throws. If the exception comes from Initialize, LevelLogic already holds the new
        /// instance.
        /// </summary>
        public bool ReloadScript() {
            try {
                var levelLogic = new LevelLogicCompiler();
                LevelLogic = levelLogic.GetLevelLogic(Path.Combine(Path.Combine(LevelsFolder, Description.Name), "Logic.cs"), Description.Name);
                if (LevelLogic != null) {
                    LevelLogic.Initialize(this, contentManagerName);
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }

        #endregion Public Methods
    }
}
