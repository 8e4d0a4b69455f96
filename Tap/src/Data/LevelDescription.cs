/*
 * Holds a level's internal name, its display name and whether it can be played in trial mode;
 * Thumbnail always starts null.
 */
using System;
using FlatRedBall;

namespace Tap.Data
{
    public class LevelDescription
    {
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public Scene Thumbnail { get; private set; }

        public Boolean isTrialMap { get; private set; }

        public LevelDescription(string displayName, string name)
        {
            Name = name;
            DisplayName = displayName;
            Thumbnail = null;

            // Trial status depends on the internal name, not the display name, and only an exact
            // match with SpaceStation qualifies.
            if (name == "SpaceStation")
            {
                isTrialMap = true;
            }
            else
                isTrialMap = false;
        }
    }
}
