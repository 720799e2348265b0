/*
 * Two modes, date or time, for a date and time dialog.
 */
using System.Windows.Forms;

namespace Ixdalin.Ace.BugReporter.Forms
{
  public enum DateDlgMode { eDateDlg, eTimeDlg }
}
