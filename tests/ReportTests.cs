/*
 * End-to-end tests that run BugReportCreator.CreateReport directly on the test thread, with one
 * test window serving as all four of its interfaces, and then inspect the zip or file it left.
 * NewWindow fills the title, description and output path so the input checks pass. It also sets up
 * folder, registry, environment and event log sources, one of them pointing at a missing folder.
 * The tests use the temp folders and event log entries made by HelperTests.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Ixdalin.Ace.BugReporter.Configurations;
using Ixdalin.Ace.BugReporter.Helper;
using Microsoft.Win32;
using Xunit;

namespace Ixdalin.Ace.BugReporter.Tests
{
  public class ReportTests
  {
    private static RecordingWindow NewWindow (string sourceFolder, string zipFile)
    {
      // A new configuration replaces the default one, so only these sources are collected.
      var configuration = new BugReporterConfiguration ();
      // Only *.log files are taken, and they are placed under Logs\AC in the report.
      configuration.Sources["Logs"] = new ReportSpecification ("Logs", ReportCategory.LogFiles, ReportSource.FolderContent, sourceFolder, "*.log", @"Logs\AC\");
      // This source points at a folder that is never created, so it is skipped.
      configuration.Sources["Missing"] = new ReportSpecification ("Missing", ReportCategory.LogFiles, ReportSource.FolderContent, Path.Combine (sourceFolder, "missing"));
      // The full name with HKEY_LOCAL_MACHINE is given, and Collect removes that prefix.
      configuration.Sources["Registry"] = new ReportSpecification ("AMS Registry", ReportCategory.General, ReportSource.Registry,
        @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Micos", targetFolder: "Registry");
      configuration.Sources["Environment"] = new ReportSpecification ("Environment", ReportCategory.General, ReportSource.EnvironmentVariable);
      configuration.Sources["Events"] = new ReportSpecification ("Events", ReportCategory.LogFiles, ReportSource.WindowsEvent, targetFolder: "SystemEventLog");
      var window = new RecordingWindow (configuration);
      window.titleBox.Text = "Doors stay shut";
      window.descriptionBox.Text = "No door opens.";
      window.outputBox.Text = zipFile;
      return window;
    }

    [Fact]
    public void TheReportHoldsEverySourceTheDescriptionAndTheAttachment ()
    {
      // One log in a subfolder, one non-log file and the attachment share the source folder.
      var source = HelperTests.NewFolder ();
      Directory.CreateDirectory (Path.Combine (source, "sub"));
      File.WriteAllText (Path.Combine (source, "sub", "a.log"), "log");
      File.WriteAllText (Path.Combine (source, "b.txt"), "not a log");
      var attachment = Path.Combine (source, "screen.png");
      File.WriteAllText (attachment, "png");
      using (var key = Registry.LocalMachine.CreateSubKey (@"SOFTWARE\WOW6432Node\Micos\Server"))
      {
        // An int value is stored as a DWord.
        key.SetValue ("Port", 4711);
      }

      var eventText = HelperTests.WriteEventLogEntry ();
      var zip = Path.Combine (HelperTests.NewFolder (), "report.zip");
      var report = HelperTests.NewFolder ();

      using (var window = NewWindow (source, zip))
      {
        window.Attachments.Add (new AttachmentItem (attachment));
        // The call runs synchronously here, so the checks below see the finished zip.
        new BugReportCreator (window, window, window, window).CreateReport ();

        // There is exactly one message, the success one, so no refusal or error was shown.
        Assert.Equal (new[] {$"The report was written to {zip}."}, window.Messages);
        Assert.Contains ("Skipped: [FolderContent] Missing: " + Path.Combine (source, "missing"), window.infoBox.Text);
      }

      ZipArchive.Extract (zip, report);
      // The log keeps its subfolder below the target folder, and the .txt file is filtered out by
      // the pattern.
      Assert.Equal ("log", File.ReadAllText (Path.Combine (report, "Logs", "AC", "sub", "a.log")));
      Assert.False (File.Exists (Path.Combine (report, "Logs", "AC", "b.txt")));
      // The DWord is written as eight hex digits.
      Assert.Contains ("\"Port\"=dword:00001267", File.ReadAllText (Path.Combine (report, "Registry", "AMS Registry.reg")));
      Assert.Contains ("MONO_IOMAP=all", File.ReadAllText (Path.Combine (report, "Environment.txt")));
      Assert.Contains (eventText, File.ReadAllText (Path.Combine (report, "SystemEventLog", "System_SysEventLog_Error.txt")));
      Assert.Contains ("No door opens.", File.ReadAllText (Path.Combine (report, "Description.txt")));
      Assert.Equal ("png", File.ReadAllText (Path.Combine (report, "Attachments", "screen.png")));
    }

    [Fact]
    public void AZipWithAPasswordOpensOnlyWithIt ()
    {
      var zip = Path.Combine (HelperTests.NewFolder (), "report.zip");
      using (var window = NewWindow (HelperTests.NewFolder (), zip))
      {
        // A non-empty password makes WriteZip use SharpZipLib with the password.
        window.passwordBox.Text = "secret";
        new BugReportCreator (window, window, window, window).CreateReport ();
      }

      using (var zipFile = new ZipFile (zip))
      {
        var entry = zipFile.GetEntry ("Description.txt");
        // Without the password, reading the entry fails with ZipException.
        Assert.Throws<ZipException> (() => zipFile.GetInputStream (entry).ReadByte ());
        zipFile.Password = "secret";
        Assert.Contains ("Doors stay shut", new StreamReader (zipFile.GetInputStream (entry)).ReadToEnd ());
      }
    }

    [Fact]
    public void AnExistingZipIsKeptWhenTheUserSaysNo ()
    {
      var zip = Path.Combine (HelperTests.NewFolder (), "report.zip");
      File.WriteAllText (zip, "old");
      using (var window = NewWindow (HelperTests.NewFolder (), zip))
      {
        // This answer makes the replace question return No.
        window.Answer = Interfaces.UserAcknowledgmentResults.No;
        new BugReportCreator (window, window, window, window).CreateReport ();
      }

      // The existing file is left unchanged.
      Assert.Equal ("old", File.ReadAllText (zip));
    }
  }
}
