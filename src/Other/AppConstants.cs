/*
 * Fixed names and formats shared within the assembly, such as the progress dialog's title, default
 * file names, the zip extension, and the date and time formats used in the event log export.
 */
namespace Ixdalin.Ace.BugReporter.Other
{
  internal static class AppConstants
  {
    internal const string PublisherName = "Ixdalin Sicherheitssysteme";
    internal const string ProductFamily = "Access Management System";
    internal const string DisplayName = "Configuration Collector";
    internal const string DefaultConfigFilename = "ConfigCollector.json";
    internal const string DefaultOutputName = "ConfigCollector";
    internal const string ZipExtension = ".zip";
    internal const string BugReporterHelpFile = "BugReporter.chm";
    internal const string DateFormat = "dd.MM.yyyy";
    /// <summary>
    /// Hyphens instead of colons, so 14:05:09 is written as "14-05-09".
    /// </summary>
    internal const string TimeFormat = "HH-mm-ss";
  }
}
