using System.IO;

namespace Ixdalin.Ace.BugReporter.Helper
{
  public static class Helper
  {
    #region Methods: Static

    /// <summary>
    /// Makes the folder and any missing parents.
    /// </summary>
    public static void CreateDirectoryEx (string path)
    {
      Directory.CreateDirectory (path);
    }

    #endregion
  }
}
