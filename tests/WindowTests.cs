/*
 * Tests for the main bug-report window, using a subclass that records its message boxes instead of
 * showing them. The tests check three things: that a configuration file, or the default
 * configuration when the file is missing, fills the checked source list; that checking and
 * unchecking sources drives the current configuration, database selection and validity; and that
 * report creation stops with a message when the title is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixdalin.Ace.BugReporter.Configurations;
using Ixdalin.Ace.BugReporter.Forms;
using Ixdalin.Ace.BugReporter.Helper;
using Ixdalin.Ace.BugReporter.Interfaces;
using Xunit;

namespace Ixdalin.Ace.BugReporter.Tests
{
  /// <summary>
  /// The main window with its message boxes recorded instead of shown.
  /// </summary>
  internal class RecordingWindow : MainForm
  {
    /// <summary>
    /// Holds each recorded message text in call order, so tests can assert exactly which prompts
    /// appeared.
    /// </summary>
    public readonly List<string> Messages = new List<string> ();
    /// <summary>
    /// Returned by every ShowQuestion call; defaults to Yes, so questions are accepted unless a
    /// test changes it.
    /// </summary>
    public UserAcknowledgmentResults Answer = UserAcknowledgmentResults.Yes;

    public RecordingWindow (BugReporterConfiguration configuration) : base (configuration)
    {
      // Creates the native window handle without showing the form.
      CreateHandle ();
    }

    public override void ShowInformation (string title, string message) => Messages.Add (message);

    /// <summary>
    /// Records the exception's full ToString text rather than only its message.
    /// </summary>
    public override void ShowInformationEx (string title, Exception ex) => Messages.Add (ex.ToString ());

    public override UserAcknowledgmentResults ShowQuestion (string title, string message, UserAcknowledgmentOptions options)
    {
      Messages.Add (message);
      return Answer;
    }
  }

  public class WindowTests
  {
    [Fact]
    public void TheConfigurationFileFillsTheSourceList ()
    {
      var file = Path.Combine (HelperTests.NewFolder (), "ConfigCollector.json");
      File.WriteAllText (file, @"{""Sources"": {
        ""Logs"": {""Name"": ""Logs"", ""Category"": ""LogFiles"", ""Source"": ""FolderContent"", ""Path"": ""/tmp"", ""Enabled"": true},
        ""Db"": {""Name"": ""Db"", ""Category"": ""Database"", ""Source"": ""Database"", ""Enabled"": false}}}");

      using (var window = new RecordingWindow (Program.LoadConfiguration (file)))
      {
        // Each item reads "Name (category)", with LogFiles shown as "Log Files", in the file's
        // order.
        Assert.Equal (new[] {"Logs (Log Files)", "Db (Database)"}, window.sourceList.Items.Cast<string> ());
        // Only the enabled source, index 0, starts checked.
        Assert.Equal (new[] {0}, window.sourceList.CheckedIndices.Cast<int> ());
      }

      using (var window = new RecordingWindow (Program.LoadConfiguration (file + ".missing")))
      {
        // A missing file still gives as many items as the default configuration.
        Assert.Equal (BugReporterConfiguration.CreateDefault ().Sources.Count, window.sourceList.Items.Count);
      }
    }

    [Fact]
    public void GetCurrentConfigurationFollowsTheChecks ()
    {
      var configuration = new BugReporterConfiguration ();
      configuration.Sources["Env"] = new ReportSpecification ("Env", ReportCategory.General, ReportSource.EnvironmentVariable);
      configuration.Sources["Db"] = new ReportSpecification ("Db", ReportCategory.Database, ReportSource.Database, enabled: false);
      using (var window = new RecordingWindow (configuration))
      {
        IReportConfiguration reportConfiguration = window;
        Assert.False (reportConfiguration.IsDataBaseActionSelected ());

        window.sourceList.SetItemChecked (0, false);
        window.sourceList.SetItemChecked (1, true);

        Assert.False (reportConfiguration.GetCurrentConfiguration ().Sources["Env"].Enabled);
        // Checking an item also sets Enabled on the configuration object the window was given.
        Assert.True (configuration.Sources["Db"].Enabled);
        Assert.True (reportConfiguration.IsDataBaseActionSelected ());

        window.sourceList.SetItemChecked (1, false);
        // With both sources unchecked, the configuration is invalid.
        Assert.False (reportConfiguration.IsValid ());
      }
    }

    [Fact]
    public void AnEmptyTitleIsRefusedWithAMessage ()
    {
      using (var window = new RecordingWindow (BugReporterConfiguration.CreateDefault ()))
      {
        window.descriptionBox.Text = "It fails.";
        window.outputBox.Text = Path.Combine (HelperTests.NewFolder (), "report.zip");

        Assert.False (((IReportDescription) window).IsValid ());
        new BugReportCreator (window, window, window, window).CreateReport ();

        Assert.Equal (new[] {"Please enter a title and a description of the problem."}, window.Messages);
        // The refused report leaves no file at the output path.
        Assert.False (File.Exists (window.outputBox.Text));
      }
    }
  }
}
