using System;

namespace Ixdalin.Ace.BugReporter.Interfaces
{
  /// <summary>
  /// An activation handler returns a bool; the event defines no meaning for the result.
  /// </summary>
  public delegate bool ActivateAppHandler(object sender, EventArgs eventArg);

  public interface IWindowsApplicationEvents
  {
    /// <summary>
    /// This event is raised when the application is activated
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    event ActivateAppHandler ActivateAppEvent;
  }
}
