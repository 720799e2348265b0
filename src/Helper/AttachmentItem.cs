namespace Ixdalin.Ace.BugReporter.Helper
{
  /// <summary>
  /// One file attached to a report.
  /// </summary>
  public class AttachmentItem
  {
    #region Constructors

    public AttachmentItem (string filePath)
    {
      FilePath = filePath;
    }

    #endregion

    #region Properties

    public string FilePath { get; }

    #endregion
  }
}
