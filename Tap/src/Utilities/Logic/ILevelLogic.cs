/*
 * Level logic contract: holds a LevelLoader and is initialized with a content manager name, then
 * updated, reset and destroyed.
 */
using Tap.Data;
using Tap.Entities;

namespace Tap.Utilities.Logic
{
    public interface ILevelLogic
    {
        LevelLoader Level { get; set; }
        void Initialize(LevelLoader level, string contentManagerName);
        void Activity();
        void Reset();
        void Destroy();
    }
}
