/*
 * Powerup contract: name, description, apply to a player, per-frame update, removal with optional
 * sound.
 */
using Tap.Entities;

namespace Tap.Powerups
{
    public interface IPowerup
    {
        string Name { get; }

        string Description { get; }

        void Apply(BasePlayer player);

        void Update();

        void RemovePowerup(bool playSound);
    }
}
