/*
 * A fixed, centered dialog shows a caption, an info line and a progress bar, plus a Cancel button
 * that only sets a flag for the worker to poll. Every IDisplayProgressUI member goes to the UI
 * thread through a synchronous Invoke, so the window handle must already exist when the worker
 * calls one. StartAutoProgressBar starts a timer that cycles the bar, and any later explicit
 * update stops it. While open, the dialog brings itself to front on application activation and
 * unsubscribes when it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Ace.BugReporter.Interfaces;
using Ixdalin.Ace.BugReporter.Other;

namespace Ixdalin.Ace.BugReporter.Forms
{
  #region Event Handlers

  public delegate void ProgressCreatedNotification(object sender);

  public delegate void ProgressClosedNotification(object sender);

  /// <summary>
  /// Concrete delegate types for Invoke, which takes a Delegate and cannot take a bare lambda.
  /// </summary>
  internal delegate void BringProgressToFrontHandler(object sender, EventArgs e);

  internal delegate void CloseHandler(object sender, EventArgs e);

  internal delegate bool GetVisibleStateHandler();

  internal delegate void SetVisibleHandler(bool bShow);

  internal delegate void ShowProgressHandler(object sender, UpdateProgressArgs e);

  #endregion

  /// <summary>
  /// Shows the progress of a worker thread; each member that touches the window goes through
  /// Invoke, so the worker may call it.
  /// </summary>
  public class ProgressDialog : Form, IDisplayProgressUI
  {
    #region Fields

    private readonly Label captionLabel = new Label {Dock = DockStyle.Top, Height = 24};
    private readonly Label infoLabel = new Label {Dock = DockStyle.Top, Height = 24, AutoEllipsis = true};
    private readonly ProgressBar progressBar = new ProgressBar {Dock = DockStyle.Top};
    /// <summary>
    /// A Windows Forms timer raises Tick on the UI thread, so its handler can set progressBar
    /// directly.
    /// </summary>
    private readonly Timer timer = new Timer ();

    #endregion

    #region Constructors

    public ProgressDialog (IWindowsApplicationEvents applicationEvents)
    {
      Text = AppConstants.DisplayName;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      ControlBox = false;
      StartPosition = FormStartPosition.CenterScreen;
      ClientSize = new Size (420, 104);
      Padding = new Padding (8);

      var cancelButton = new Button {Text = "Cancel", Dock = DockStyle.Bottom};
      cancelButton.Click += (sender, e) => Cancel = true;
      // Steps 5 per tick and wraps, so 95 becomes 0. The bar keeps the default Maximum of 100, so
      // the value stays in range.
      timer.Tick += (sender, e) => progressBar.Value = (progressBar.Value + 5) % 100;
      // Docking handles the last-added control first, so the caption sits topmost, then info, then
      // the bar, with Cancel at the bottom. Reordering this array reorders the layout.
      Controls.AddRange (new Control[] {cancelButton, progressBar, infoLabel, captionLabel});

      applicationEvents.ActivateAppEvent += OnActivateApp;
      // Unsubscribing on close keeps the event source from calling into a closed dialog.
      FormClosed += (sender, e) => applicationEvents.ActivateAppEvent -= OnActivateApp;
    }

    #endregion

    #region Events

    public event ProgressCreatedNotification ProgressCreated;

    public event ProgressClosedNotification ProgressClosed;

    #endregion

    #region IDisplayProgressUI

    /// <summary>
    /// Set on the UI thread by the button and read by the worker. Nothing resets it, so once set it
    /// stays true for this dialog.
    /// </summary>
    public bool Cancel { get; private set; }

    bool IDisplayProgressUI.Visible
    {
      // Reads the Form's own Visible on the UI thread; Invoke blocks the caller until the value
      // returns.
      get => (bool) Invoke (new GetVisibleStateHandler (() => Visible));
      set => Invoke (new SetVisibleHandler (show => Visible = show), value);
    }

    public void StartProgressBar ()
    {
      ((IDisplayProgressUI) this).Visible = true;
      // Empty caption and info at position 0 also stop a running auto timer, because ShowProgress
      // stops it.
      UpdateProgressDisplay (new UpdateProgressArgs (string.Empty, string.Empty, 0));
    }

    /// <summary>
    /// Shows caption and info at position 0, then starts cycling. timerInterval is in milliseconds
    /// and must be positive for the timer.
    /// </summary>
    public void StartAutoProgressBar (string captionString, string szInfo, int timerInterval)
    {
      Invoke (new ShowProgressHandler ((sender, e) =>
      {
        ShowProgress (sender, e);
        timer.Interval = timerInterval;
        timer.Start ();
      }), this, new UpdateProgressArgs (captionString, szInfo, 0));
    }

    public void FinishProgressBar ()
    {
      // Close leads to OnFormClosed, which disposes the timer and raises ProgressClosed.
      Invoke (new CloseHandler ((sender, e) => Close ()), this, EventArgs.Empty);
    }

    public void UpdateProgressDisplay (UpdateProgressArgs progressData)
    {
      Invoke (new ShowProgressHandler (ShowProgress), this, progressData);
    }

    #endregion

    #region Methods: Protected

    protected override void OnLoad (EventArgs e)
    {
      base.OnLoad (e);
      ProgressCreated?.Invoke (this);
    }

    protected override void OnFormClosed (FormClosedEventArgs e)
    {
      timer.Dispose ();
      base.OnFormClosed (e);
      ProgressClosed?.Invoke (this);
    }

    #endregion

    #region Methods: Private

    private void ShowProgress (object sender, UpdateProgressArgs e)
    {
      // Stopped first so the next tick does not overwrite the explicit position.
      timer.Stop ();
      captionLabel.Text = e.Caption;
      infoLabel.Text = e.Info;
      // Position must lie within 0 to 100; otherwise ProgressBar throws
      // ArgumentOutOfRangeException.
      progressBar.Value = e.Position;
    }

    private bool OnActivateApp (object sender, EventArgs e)
    {
      // The event may arrive on any thread, so BringToFront is marshaled; true is returned
      // whatever happens.
      Invoke (new BringProgressToFrontHandler ((s, args) => BringToFront ()), sender, e);
      return true;
    }

    #endregion
  }
}
