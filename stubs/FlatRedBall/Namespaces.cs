// Stand-in for the FlatRedBall engine, written from this game's calls: namespaces that the game's
// files import and take nothing from. A namespace that holds no type does not reach another
// assembly, so each holds an empty one.
namespace FlatRedBall.AI.Pathfinding { internal static class Empty { } }
namespace FlatRedBall.Audio { internal static class Empty { } }
namespace FlatRedBall.Graphics.Model { internal static class Empty { } }
namespace FlatRedBall.Graphics.Textures { internal static class Empty { } }
namespace FlatRedBall.Gui { internal static class Empty { } }
namespace FlatRedBall.IO { internal static class Empty { } }
namespace FlatRedBall.Instructions.Reflection { internal static class Empty { } }
namespace FlatRedBall.Localization { internal static class Empty { } }
namespace FlatRedBall.Math { internal static class Empty { } }
namespace FlatRedBall.Math.Collision { internal static class Empty { } }
namespace FlatRedBall.Math.PositionedObjectList { internal static class Empty { } }
namespace FlatRedBall.Math.Splines { internal static class Empty { } }
namespace FlatRedBall.Screens { internal static class Empty { } }
namespace FlatRedBall.Sounds { internal static class Empty { } }
namespace FlatRedBall.Specialized { internal static class Empty { } }
namespace FlatRedBall.Utilities { internal static class Empty { } }
