/*
 * Builds the report zip in one run of CreateReport. It checks the inputs and asks before replacing
 * an existing zip. It then gathers each enabled, supported and valid source into a random temp
 * folder, adds a description file and the attachments, and zips that folder to the chosen path.
 * All interaction goes through the four interfaces given to the constructor, whose implementation
 * marshals UI calls, so CreateReport can run on a worker thread. Errors are held until the
 * progress bar is finished and the temp folder removed, and then one outcome is reported.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Ixdalin.Ace.BugReporter.Configurations;
using Ixdalin.Ace.BugReporter.Interfaces;
using Ixdalin.Ace.BugReporter.Other;

namespace Ixdalin.Ace.BugReporter.Helper
{
  /// <summary>
  /// Collects the sources, the description and the attachments of a report into one zip file.
  /// </summary>
  public class BugReportCreator
  {
    #region Fields

    private readonly IUIServices uiServices;
    private readonly IReportDescription description;
    private readonly IReportConfiguration configuration;
    private readonly IReportAttachments attachments;

    #endregion

    #region Constructors

    public BugReportCreator (IUIServices uiServices, IReportDescription description, IReportConfiguration configuration, IReportAttachments attachments)
    {
      this.uiServices = uiServices;
      this.description = description;
      this.configuration = configuration;
      this.attachments = attachments;
    }

    #endregion

    #region Methods: Public

    public void CreateReport ()
    {
      // The first failing check decides the message, and a null refusal means all three checks
      // passed.
      var refusal = !description.IsValid () ? "Please enter a title and a description of the problem."
        : !configuration.IsValid () ? "Please choose a report file and at least one source."
        : !attachments.IsValid () ? "An attached file does not exist any more." : null;
      if (refusal != null)
      {
        uiServices.ShowInformation (AppConstants.DisplayName, refusal);
        return;
      }

      var zipFileName = configuration.BugReportPathFileName;
      if (File.Exists (zipFileName))
      {
        // Any answer but Yes keeps the existing file and ends the run before any work is done.
        if (uiServices.ShowQuestion (AppConstants.DisplayName, $"{zipFileName} exists. Replace it?", UserAcknowledgmentOptions.YesNo) != UserAcknowledgmentResults.Yes)
        {
          return;
        }

        File.Delete (zipFileName);
      }

      configuration.ClearInfo ();
      // A fresh random folder name under the temp path keeps separate runs from sharing files.
      var tempFolder = Path.Combine (Path.GetTempPath (), Path.GetRandomFileName ());
      var progress = uiServices.CreateDisplayProgressUI ();
      // The error is kept rather than thrown so that the progress bar is finished and the temp
      // folder deleted before it is shown.
      Exception error = null;
      var cancelled = false;
      try
      {
        progress.StartProgressBar ();
        CollectSources (tempFolder, progress);
        WriteDescription (tempFolder);
        attachments.CopyAttachments (Path.Combine (tempFolder, "Attachments"), configuration, progress);
        // This is read once after the attachments, while a cancel also ends the loops in
        // CollectSources and CopyAttachments early.
        cancelled = progress.Cancel;
        if (!cancelled)
        {
          progress.StartAutoProgressBar ("Writing the report", zipFileName, 100);
          WriteZip (tempFolder, zipFileName);
        }
      }
      catch (Exception ex)
      {
        error = ex;
      }

      progress.FinishProgressBar ();
      // The folder exists only if some step wrote into it.
      if (Directory.Exists (tempFolder))
      {
        Directory.Delete (tempFolder, true);
      }

      // Only one outcome is reported: an error wins over a cancel, and a cancel wins over success.
      if (error != null)
      {
        uiServices.ShowInformationEx (AppConstants.DisplayName, error);
      }
      else if (cancelled)
      {
        configuration.AddInfo ("Cancelled: no report was written.");
      }
      else
      {
        uiServices.ShowInformation (AppConstants.DisplayName, $"The report was written to {zipFileName}.");
      }
    }

    #endregion

    #region Methods: Private

    private void CollectSources (string tempFolder, IDisplayProgressUI progress)
    {
      // GetCurrentConfiguration first copies the user's check marks into the sources, so Enabled
      // here reflects the window.
      var sources = configuration.GetCurrentConfiguration ().Sources.Values.ToList ();
      // The loop ends at the next check after a cancel, and sources not reached get no info line.
      for (var i = 0; i < sources.Count && !progress.Cancel; i++)
      {
        var source = sources[i];
        // Disabled sources, unsupported categories such as Database and sources whose
        // specification fails validation are logged as skipped, not as failed.
        if (!source.Enabled || !ReportSpecValidator.IsCategorySupported (source.Category) || !source.IsSpecificationValid ())
        {
          configuration.AddInfo ("Skipped: {0}", source);
          continue;
        }

        // The position is computed from the index before the work: the third of five sources shows
        // 100 * 2 / 5 = 40.
        progress.UpdateProgressDisplay (new UpdateProgressArgs ("Collecting", source.Name, 100 * i / sources.Count));
        try
        {
          // A null TargetFolder puts the output straight into the temp folder.
          Collect (source, Path.Combine (tempFolder, source.TargetFolder ?? string.Empty));
          configuration.AddInfo ("Collected: {0}", source);
        }
        catch (Exception ex)
        {
          // A failing source is logged, and the loop goes on with the next one.
          configuration.AddInfo ("Failed: {0}: {1}", source, ex.Message);
        }
      }

      if (configuration.IsDataBaseActionSelected ())
      {
        configuration.AddInfo ("Database sources are not collected.");
      }
    }

    private static void Collect (ReportSpecification source, string targetFolder)
    {
      Helper.CreateDirectoryEx (targetFolder);
      switch (source.Source)
      {
        case ReportSource.FolderContent:
          foreach (var file in GetFiles (source))
          {
            // This keeps the path below source.Path: with Path C:\Logs, the file C:\Logs\sub\a.log
            // goes to sub\a.log under the target, and the trim drops the leading separator.
            var target = Path.Combine (targetFolder, file.Substring (source.Path.Length).TrimStart ('\\', '/'));
            Helper.CreateDirectoryEx (Path.GetDirectoryName (target));
            File.Copy (file, target, true);
          }

          break;
        case ReportSource.FolderInfo:
          // Each file gets one tab-separated line with its full path, size in bytes, last write
          // time and file version.
          File.WriteAllLines (Path.Combine (targetFolder, source.Name + ".txt"), GetFiles (source).Select (file =>
          {
            var info = new FileInfo (file);
            var lastWrite = info.LastWriteTime.ToString (AppConstants.DateFormat + " " + AppConstants.TimeFormat);
            return $"{file}\t{info.Length}\t{lastWrite}\t{FileVersionInfo.GetVersionInfo (file).FileVersion}";
          }));
          break;
        case ReportSource.Registry:
          // The registry helper opens paths below HKEY_LOCAL_MACHINE, so that prefix is removed,
          // and a path without it is passed on unchanged.
          RegistryHelper.ExportKey (source.Path.Replace (@"HKEY_LOCAL_MACHINE\", string.Empty), Path.Combine (targetFolder, source.Name + ".reg"));
          break;
        case ReportSource.WindowsEvent:
          // For each of the two logs, errors and warnings go to separate files in the target
          // folder.
          foreach (var log in new[] {"System", "Application"})
          {
            SystemEventLogHelper.ExportSysEventLog (targetFolder, log, "Error");
            SystemEventLogHelper.ExportSysEventLog (targetFolder, log, "Warning");
          }

          break;
        case ReportSource.EnvironmentVariable:
          // Every variable of the process becomes a KEY=VALUE line, sorted so the file reads
          // alphabetically.
          var variables = Environment.GetEnvironmentVariables ().Cast<DictionaryEntry> ().Select (variable => $"{variable.Key}={variable.Value}");
          File.WriteAllLines (Path.Combine (targetFolder, source.Name + ".txt"), variables.OrderBy (line => line));
          break;
      }
    }

    private static string[] GetFiles (ReportSpecification source)
    {
      // The pattern defaults to every file, and Recursive chooses whether subfolders are searched.
      return Directory.GetFiles (source.Path, source.Pattern ?? "*", source.Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
    }

    private void WriteDescription (string tempFolder)
    {
      // The file holds the header lines, a blank line, then the free text.
      File.WriteAllLines (Path.Combine (tempFolder, "Description.txt"), new[]
      {
        "Title: " + description.BugTitle,
        "Reporter: " + description.ReporterUserName,
        "Client: " + description.ClientName,
        "Date: " + description.BugDate,
        "Time: " + description.BugTime,
        string.Empty,
        description.BugDescription
      });
    }

    /// <summary>
    /// System.IO.Packaging writes no passwords, so a zip with a password is written by SharpZipLib.
    /// </summary>
    private void WriteZip (string tempFolder, string zipFileName)
    {
      // An empty password counts as no password.
      if (string.IsNullOrEmpty (description.ZipPassword))
      {
        ZipArchive.CreateZip (zipFileName, tempFolder, null);
      }
      else
      {
        new FastZip {Password = description.ZipPassword}.CreateZip (zipFileName, tempFolder, true, null);
      }
    }

    #endregion
  }
}
