/*
 * Decides whether a ReportSpecification can be collected. A null spec, or one with a None category
 * or source, fails. Folder sources need an existing directory and registry sources an existing
 * key, while Windows events and environment variables always pass. IsCategorySupported accepts
 * General and LogFiles only.
 */
using System;
using System.IO;
using Ixdalin.Ace.BugReporter.Helper;

namespace Ixdalin.Ace.BugReporter.Configurations
{
  public static class ReportSpecValidator
  {
    #region Methods: Public

    public static bool IsSpecificationValid (this ReportSpecification specification)
    {
      if (specification == null || (specification.Category == ReportCategory.None) ||
          (specification.Source == ReportSource.None))
      {
        return false;
      }

      switch (specification.Source)
      {
        // Already rejected by the check above.
        case ReportSource.None:
          return false;
        case ReportSource.FolderContent:
        case ReportSource.FolderInfo:
          if (string.IsNullOrEmpty (specification.Path))
          {
            return false;
          }

          try
          {
            // True only for an existing directory; a path naming a file fails. Any exception from
            // the file system, such as an invalid path, yields false instead of propagating.
            return Directory.Exists (specification.Path) && !File.Exists (specification.Path);
          }
          catch (Exception)
          {
            return false;
          }

        case ReportSource.Registry:
          if (string.IsNullOrEmpty (specification.Path))
          {
            return false;
          }

          // The existence check works relative to HKLM, so
          // "HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Micos" is looked up as
          // "SOFTWARE\WOW6432Node\Micos".
          var regPath = specification.Path.Replace (@"HKEY_LOCAL_MACHINE\", string.Empty);
          return RegistryHelper.Exists (regPath);
        case ReportSource.WindowsEvent:
        case ReportSource.EnvironmentVariable:
          return true;
        // Database sources are never accepted here.
        case ReportSource.Database:
          return false;
        default:
          return false;
      }
    }

    public static bool IsCategorySupported (ReportCategory category)
    {
      switch (category)
      {
        case ReportCategory.None:
          return false;
        case ReportCategory.General:
        case ReportCategory.LogFiles:
          return true;
        case ReportCategory.Database:
          return false;
        default:
          return false;
      }
    }

    #endregion
  }
}
