using System;
using System.Windows.Forms;
using Ixdalin.Ace.BugReporter.Interfaces;

namespace Ixdalin.Ace.BugReporter.Forms
{
  #region Event Handlers

  /// <summary>
  /// These delegates are the progress window's notifications and the calls used to reach it from
  /// another thread.
  /// </summary>
  public delegate void ProgressCreatedNotification(object sender);

  public delegate void ProgressClosedNotification(object sender);

  internal delegate void BringProgressToFrontHandler(object sender, EventArgs e);

  internal delegate void CloseHandler(object sender, EventArgs e);

  internal delegate bool GetVisibleStateHandler();

  internal delegate void SetVisibleHandler(bool bShow);

  internal delegate void ShowProgressHandler(object sender, UpdateProgressArgs e);

  #endregion
}
