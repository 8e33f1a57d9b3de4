using System;
using EvriVia.PureHelpers;

namespace EvriVia.Awards
{
    #region Prototypes
    // Delegate inheritor for new awards notification has been triggered.
    public delegate void AwardNotificationDelegate(AWARDDESC awardDesc, int iAwardIndex);
    #endregion

    #region Enums
    /// <summary>
    /// Describes the state of the award.
    /// </summary>
    public enum AwardNotificationState
    {
        /// <summary>
        /// States run in this order only; Finished is final.
        /// </summary>
        TransitionOn,
        Active,
        TransitionOff,
        Finished
    }
    /// <summary>
    /// The direction in which the awards slides when its lifetime begin and ends.
    /// </summary>
    public enum AwardSlideDirection
    {
        FromRight,
        FromLeft,
        FromTop,
        FromBottom,
    }
    #endregion
}

#region Logging
/// <summary>
/// Holds the shared logger; it stays null until SetLogging is called.
/// </summary>
internal static class AwardLog
{
    public static ILogging Logger;
}
#endregion
