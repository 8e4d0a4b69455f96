/*
 * Lists the states a player can be in, from Idle through Dead.
 */
#region Using Statements


#endregion
namespace Tap.Entities
{
    public enum PlayerState
    {
        Idle,
        Walking,
        Jumping,
        Shooting,
        Dead
    }


}
