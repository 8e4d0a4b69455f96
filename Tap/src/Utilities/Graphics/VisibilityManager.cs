/*
 * Flips the visibility of every polygon in a shape collection and does nothing for null.
 */
using FlatRedBall.Math.Geometry;

namespace Tap.Utilities.Graphics
{
    public static class VisibilityManager
    {
        public static void ToggleShapeCollectionVisibility(ShapeCollection shapeCollection)
        {
            if(shapeCollection != null)
            {
                // Only polygons change; circles and other shape types keep their current
                // visibility.
                foreach (var polygon in shapeCollection.Polygons)
                {
                    polygon.Visible = !polygon.Visible;
                }
            }
        }
    }
}
