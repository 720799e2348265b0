using System;

namespace Ixdalin.Ace.BugReporter.Interfaces
{
  /// <summary>
  /// What a progress display shows: a caption, an info line and a position in percent.
  /// </summary>
  public class UpdateProgressArgs : EventArgs
  {
    #region Constructors

    public UpdateProgressArgs (string caption, string info, int position)
    {
      Caption = caption;
      Info = info;
      Position = position;
    }

    #endregion

    #region Properties

    public string Caption { get; }
    public string Info { get; }
    public int Position { get; }

    #endregion
  }
}
