/*
 * xUnit tests of the default source specifications, the zip round trip and the event log export.
 * They change HKEY_LOCAL_MACHINE, create event log sources and write log entries, which Windows
 * normally allows only with administrator rights, and they leave their temp folders behind.
 * Parallel test runs are switched off for the whole assembly so tests sharing the registry and the
 * event log run one at a time. ReportTests reuses NewFolder and WriteEventLogEntry.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using Ixdalin.Ace.BugReporter.Configurations;
using Ixdalin.Ace.BugReporter.Helper;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Ixdalin.Ace.BugReporter.Tests
{
  public class HelperTests
  {
    /// <summary>
    /// Creates an empty folder with a random name under the temp path and returns its full path.
    /// </summary>
    internal static string NewFolder () => Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ())).FullName;

    [Fact]
    public void DefaultSourcesAreValidWhereTheirKeysAndFoldersExist ()
    {
      // A fresh folder with a Logs subfolder becomes ServerInstallPath, and ClientInstallPath is
      // removed, so AMSServerLogs is expected to be valid and AMSMacLogs invalid.
      var install = NewFolder ();
      Directory.CreateDirectory (Path.Combine (install, "Logs"));
      File.WriteAllText (Path.Combine (install, "a.txt"), "a");
      using (var key = Registry.LocalMachine.CreateSubKey (@"SOFTWARE\WOW6432Node\Ixdalin Sicherheitssysteme"))
      {
        key.SetValue ("ServerInstallPath", install);
        // The false argument means a missing value is no error, as is a missing tree in the call
        // below.
        key.DeleteValue ("ClientInstallPath", false);
      }

      Registry.LocalMachine.DeleteSubKeyTree (@"SOFTWARE\WOW6432Node\Security Systems", false);

      var sources = BugReporterConfiguration.CreateDefault ().Sources;

      Assert.True (sources["InstallInfoRegistry"].IsSpecificationValid ());
      Assert.False (sources["MergeModuleRegistry"].IsSpecificationValid ());
      Assert.True (sources["AMSServerLogs"].IsSpecificationValid ());
      Assert.True (sources["Files"].IsSpecificationValid ());
      Assert.False (sources["AMSMacLogs"].IsSpecificationValid ());
      // A FolderInfo source pointing at a file rather than a folder is expected to be invalid, as
      // is one whose folder does not exist.
      Assert.False (new ReportSpecification ("File", ReportCategory.General, ReportSource.FolderInfo, Path.Combine (install, "a.txt")).IsSpecificationValid ());
      Assert.False (new ReportSpecification ("Missing", ReportCategory.General, ReportSource.FolderContent, Path.Combine (install, "b")).IsSpecificationValid ());
      // Database is the category that CollectSources skips as unsupported.
      Assert.False (ReportSpecValidator.IsCategorySupported (ReportCategory.Database));
    }

    [Fact]
    public void ExtractGivesBackTheZippedFolders ()
    {
      var folder = NewFolder ();
      Directory.CreateDirectory (Path.Combine (folder, "sub"));
      File.WriteAllText (Path.Combine (folder, "a.txt"), "a");
      File.WriteAllText (Path.Combine (folder, "sub", "b.txt"), "b");
      var zip = Path.Combine (NewFolder (), "test.zip");
      var target = NewFolder ();

      // Two files, one of them in a subfolder, go into the zip first.
      ZipArchive.CreateZip (zip, folder, null);
      // A part named as Windows' packaging escapes "c ä.txt".
      using (var package = Package.Open (zip))
      using (var stream = package.CreatePart (new Uri ("/c%20%C3%A4.txt", UriKind.Relative), "").GetStream ())
      {
        // The part holds the single byte 'c', which is read back as the text "c".
        stream.WriteByte ((byte) 'c');
      }

      ZipArchive.Extract (zip, target);

      Assert.Equal ("a", File.ReadAllText (Path.Combine (target, "a.txt")));
      Assert.Equal ("b", File.ReadAllText (Path.Combine (target, "sub", "b.txt")));
      Assert.Equal ("c", File.ReadAllText (Path.Combine (target, "c ä.txt")));
    }

    [Fact]
    public void ExportSysEventLogWritesTheEntriesOfItsType ()
    {
      var text = WriteEventLogEntry ();
      var folder = NewFolder ();

      // The export file is named after the log and the entry type.
      Assert.True (SystemEventLogHelper.ExportSysEventLog (folder, "System", "Error"));
      Assert.Contains (text, File.ReadAllText (Path.Combine (folder, "System_SysEventLog_Error.txt")));
      // An empty folder makes the export return false instead of throwing.
      Assert.False (SystemEventLogHelper.ExportSysEventLog (string.Empty, "System", "Error"));
    }

    /// <summary>
    /// Registers a test source for each of the two logs once, then writes an Error entry with a
    /// unique text to the System log so a test can find exactly that entry in an export.
    /// </summary>
    internal static string WriteEventLogEntry ()
    {
      foreach (var log in new[] {"System", "Application"})
      {
        if (!EventLog.SourceExists (log + "Test"))
        {
          EventLog.CreateEventSource (log + "Test", log);
        }
      }

      var text = "Test entry " + Guid.NewGuid ();
      EventLog.WriteEntry ("SystemTest", text, EventLogEntryType.Error);
      return text;
    }
  }
}
