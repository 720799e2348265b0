/*
 * A small fixed dialog with one DateTimePicker and OK and Cancel buttons that edits either the
 * date or the time of day of a value, as the mode passed in chooses. The caller shows it modally
 * and, on OK, reads Value and keeps only the part it edited.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixdalin.Ace.BugReporter.Other;

namespace Ixdalin.Ace.BugReporter.Forms
{
  /// <summary>
  /// Edits the date or the time of a value, as DateDlgMode selects.
  /// </summary>
  public class DateDlg : Form
  {
    #region Fields

    /// <summary>
    /// The format must be Custom for the CustomFormat set in the constructor to take effect.
    /// </summary>
    private readonly DateTimePicker picker = new DateTimePicker {Dock = DockStyle.Top, Format = DateTimePickerFormat.Custom};

    #endregion

    #region Constructors

    public DateDlg (DateDlgMode mode, DateTime value)
    {
      // Any mode other than eDateDlg is handled as time editing.
      var dateMode = mode == DateDlgMode.eDateDlg;
      Text = dateMode ? "Date" : "Time";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MinimizeBox = MaximizeBox = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size (240, 64);
      picker.CustomFormat = dateMode ? AppConstants.DateFormat : AppConstants.TimeFormat;
      // Time editing uses spin arrows instead of the drop-down calendar.
      picker.ShowUpDown = !dateMode;
      picker.Value = value;

      var okButton = new Button {Text = "OK", DialogResult = DialogResult.OK};
      var cancelButton = new Button {Text = "Cancel", DialogResult = DialogResult.Cancel};
      var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true};
      // With right-to-left flow the first control added sits at the right edge, so Cancel ends up
      // rightmost and OK to its left.
      buttons.Controls.AddRange (new Control[] {cancelButton, okButton});
      Controls.AddRange (new Control[] {buttons, picker});
      // Enter and Escape press these buttons, and their DialogResult values close the modal dialog
      // and become the ShowDialog result.
      AcceptButton = okButton;
      CancelButton = cancelButton;
    }

    #endregion

    #region Properties

    /// <summary>
    /// This is the full picker value, and MainForm takes only its date or only its time part.
    /// </summary>
    public DateTime Value => picker.Value;

    #endregion
  }
}
