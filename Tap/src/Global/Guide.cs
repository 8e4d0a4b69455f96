/*
 * Exposes the visibility and trial-mode flags of the XNA GamerServices Guide under Tap.Global,
 * passing every read and write straight through to it.
 */
using Microsoft.Xna.Framework.GamerServices;

namespace Tap.Global
{
    public static class Guide
    {
        public static bool IsVisible
        {
            get { return Microsoft.Xna.Framework.GamerServices.Guide.IsVisible; }
        }

        public static bool SimulateTrialMode
        {
            // Setting this to true makes IsTrialMode report trial mode on a full build.
            get { return Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode; }
            set { Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = value; }
        }

        public static bool IsTrialMode
        {
            get { return Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode; }
        }
    }
}
