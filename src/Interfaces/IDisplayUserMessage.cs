/*
 * Shows information, exception details and questions to the user. The options value decides
 * whether Cancel is offered along with Yes and No.
 */
using System;

namespace Ixdalin.Ace.BugReporter.Interfaces
{
  #region Enumerations

  public enum UserAcknowledgmentResults
  {
    Yes,
    No,
    Cancel
  }

  public enum UserAcknowledgmentOptions
  {
    YesNo,
    YesNoCancel
  }

  #endregion

  #region Interfaces

  public interface IDisplayUserMessage
  {
    void ShowInformation (string title, string message);

    void ShowInformationEx (string title, Exception ex);

    UserAcknowledgmentResults ShowQuestion (string title, string message, UserAcknowledgmentOptions options);
  }

  #endregion
}
