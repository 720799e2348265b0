/*
 * Defines the category and source kinds, plus ReportSpecification, which describes one item to
 * collect: its source kind, where it lives, an optional file pattern, its folder within the
 * report, and two flags. Instances are built with optional arguments, so anything not passed is
 * null, None, or true for both flags.
 */
using System;
using System.IO;

namespace Ixdalin.Ace.BugReporter.Configurations
{
  public enum ReportCategory
  {
    None,
    General,
    LogFiles,
    Database
  }

  public enum ReportSource
  {
    None,
    FolderContent,
    FolderInfo,
    Registry,
    WindowsEvent,
    EnvironmentVariable,
    Database
  }

  public class ReportSpecification
  {
    #region Constructors

    /// <summary>
    /// Parameter order matters for positional calls: name, category, source, path, pattern,
    /// targetFolder, then recursive and enabled.
    /// </summary>
    public ReportSpecification
      (
      string name = null,
      ReportCategory reportCategory = ReportCategory.None,
      ReportSource source = ReportSource.None,
      string path = null,
      string pattern = null,
      string targetFolder = null,
      bool recursive = true,
      bool enabled = true
      )
    {
      Name = name;
      Category = reportCategory;
      Source = source;
      Path = path;
      Pattern = pattern;
      TargetFolder = targetFolder;
      Recursive = recursive;
      Enabled = enabled;
    }

    #endregion

    #region Properties

    public string Name { get; set; }
    public ReportSource Source { get; set; }
    public ReportCategory Category { get; set; }
    public string Path { get; set; }
    public string Pattern { get; set; }
    public string TargetFolder { get; set; }
    public bool Recursive { get; set; }
    public bool Enabled { get; set; }

    #endregion

    #region Methods: Public

    /// <summary>
    /// A Category cast from an integer outside the four defined values throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string GetCategoryName ()
    {
      switch (Category)
      {
        case ReportCategory.None:
          return "No Category";
        case ReportCategory.General:
          return "General";
        case ReportCategory.LogFiles:
          return "Log Files";
        case ReportCategory.Database:
          return "Database";
        default:
          throw new ArgumentOutOfRangeException ();
      }
    }

    #endregion

    public override string ToString ()
    {
      // For example "[Registry] AMS Registry: HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Micos".
      return $"[{Source}] {Name}: {Path}";
    }
  }
}
