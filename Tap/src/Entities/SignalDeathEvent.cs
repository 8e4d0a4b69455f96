/*
 * Handler shape for a player's death, carrying the sender and event arguments.
 */
#region Using Statements

using System;

#endregion
namespace Tap.Entities
{
    public delegate void SignalDeathEvent(object sender, EventArgs args);

}
