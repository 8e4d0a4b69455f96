/*
 * Loading stages in order: not started, the LoadingScreen stage, then done.
 */
#region Using Statements

using System;

#endregion

namespace Tap.Screens
{
    /// <summary>
    /// Enum which holds various loading states
    /// </summary>
    public enum AsyncLoadingState
    {
        NotStarted,
        LoadingScreen,
        Done

    }

    

}
