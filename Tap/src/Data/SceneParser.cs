/*
 * Pulls marker data out of a level scene: the world positions of sprites whose names contain a
 * given string, and the position or display text of a named text object. Each read removes the
 * matched objects from their FlatRedBall manager, so markers are used up as they are read.
 */
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;

namespace Tap.Data
{
    public static class SceneParser
    {
        public static List<Vector3> GetSpritePositions(Scene scene, string nameStartingWith)
        {
            List<Vector3> spawns = new List<Vector3>();
            // Matching is by substring, so a name such as "PlayerSpawn2" matches "Spawn".
            FlatRedBall.SpriteList sprites = scene.Sprites.FindSpritesWithNameContaining(nameStartingWith);
            foreach (Sprite spawn in sprites)
            {
                Vector3 position = new Vector3(spawn.X, spawn.Y, spawn.Z);
                spawns.Add(position);
            }
            // Runs after the positions are copied, so the marker sprites are no longer managed by
            // SpriteManager.
            SpriteManager.RemoveSpriteList(sprites);
            return spawns;
        }

        public static Vector3 GetTextPosition(Scene scene, string nameStartingWith)
        {
            Text text = scene.Texts.FindByName(nameStartingWith);
            // Stays at the origin when no text has that name, and callers can't tell that apart
            // from a text placed at the origin.
            Vector3 textPosition = new Vector3(0, 0, 0);
            if (text != null)
            {
                textPosition = text.Position;
                TextManager.RemoveText(text);
            }

            return textPosition;
        }


        public static string GetTextDisplay(Scene scene, string nameStartingWith)
        {
            // Looks up the text named "Name" and returns an empty string when there is none.
            Text text = scene.Texts.FindByName("Name");
            string textDisplay = string.Empty;
            if (text != null)
            {
                textDisplay = text.DisplayText;
                TextManager.RemoveText(text);
            }
            
            return textDisplay;
        }
    }
}
