/*
 * Builds the default set of things a bug report gathers: a dictionary keyed by short ids, with
 * each value a ReportSpecification saying what to collect and which folder it lands in inside the
 * report. The sources are registry keys, folder contents, a folder listing, environment variables
 * and the system event log. Folder paths come from PathHelper and RegistryHelper when
 * CreateDefault runs, so the result reflects the machine at call time. IsSpecificationValid can
 * later reject entries whose directory or registry key does not exist.
 */
using System.Collections.Generic;
using Ixdalin.Ace.BugReporter.Helper;

namespace Ixdalin.Ace.BugReporter.Configurations
{
  public class BugReporterConfiguration
  {
    #region Constants

    /// <summary>
    /// Keys under the 32-bit registry view of HKLM. IsSpecificationValid strips the exact text
    /// "HKEY_LOCAL_MACHINE\" before checking that a key exists, so the prefix must keep this
    /// spelling.
    /// </summary>
    private const string MicosPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Micos";
    private const string MergeModulePath = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Security Systems";
    private const string InstallerPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Ixdalin Sicherheitssysteme";

    /// <summary>
    /// Used for the "Files" source only when none of the three install paths read from the registry
    /// is non-null.
    /// </summary>
    private const string DefaultInstallPath = @"C:\Program Files (x86)\Ixdalin Sicherheitssysteme\Access Management System\";

    #endregion

    #region Methods: Static

    /// <summary>
    /// Each call builds a new dictionary and queries the helpers again. A folder source whose
    /// helper returns null or an empty path fails IsSpecificationValid, because an empty Path is
    /// rejected.
    /// </summary>
    public static BugReporterConfiguration CreateDefault ()
    {
      // Positional arguments map to name, category, source, path, pattern and targetFolder, and
      // recursive and enabled stay true. So "MessageBrokerConfig" gets "*" as pattern and
      // "MessageBrokerConfig" as target folder. "Files" takes the first non-null of the server,
      // client and map view install paths. An empty targetFolder puts output at the report root.
      // "System Event Log" fills Path for the event source, but validation of WindowsEvent ignores
      // Path.
      var sourceSpecifications = new Dictionary<string, ReportSpecification>
      {
        {
          "AMSRegistry",
          new ReportSpecification ("AMS Registry", ReportCategory.General, ReportSource.Registry, MicosPath, targetFolder: "Registry")
        },
        {
          "MergeModuleRegistry",
          new ReportSpecification ("AMS Merge Module Registry", ReportCategory.General, ReportSource.Registry, MergeModulePath, targetFolder: "Registry")
        },
        {
          "InstallInfoRegistry",
          new ReportSpecification ("AMS Installer Registry", ReportCategory.General, ReportSource.Registry, InstallerPath, targetFolder: "Registry")
        },
        {
          "MessageBrokerConfig",
          new ReportSpecification
            (
              "Message Broker Configuration",
              ReportCategory.General,
              ReportSource.FolderContent,
              PathHelper.GetMessageBrokerConfigPath(),
              "*", "MessageBrokerConfig"
            )
        },
        {
          "Files",
          new ReportSpecification
            (
              "Files Information",
              ReportCategory.General,
              ReportSource.FolderInfo,
              RegistryHelper.GetServerInstallPath() ?? RegistryHelper.GetClientInstallPath() ??
              RegistryHelper.GetMapViewInstallPath() ?? DefaultInstallPath,
              targetFolder: ""
            )
        },
        {"EnvironmentVariables", new ReportSpecification("Environment Variables", ReportCategory.General, ReportSource.EnvironmentVariable, targetFolder: "")},
        {
          "WindowsLogs",
          new ReportSpecification
            (
              "Windows Events", ReportCategory.LogFiles, ReportSource.WindowsEvent, "System Event Log",
              pattern: null, targetFolder: "SystemEventLog"
            )
        },
        {
          "AMSEvents",
          new ReportSpecification
            (
              "AMS Events", ReportCategory.LogFiles, ReportSource.FolderContent,
              PathHelper.GetEventsPath(),
              targetFolder: @"Logs\LgfLog\"
            )
        },
        {
          "AMSServerLogs",
          new ReportSpecification
            (
              "AMS Server Logs", ReportCategory.LogFiles, ReportSource.FolderContent,
              PathHelper.GetDmsLogPath(),
              targetFolder: @"Logs\AC\"
            )
        },
        {
          "AMSMacLogs",
          new ReportSpecification
            (
              "MAC Logs",
              ReportCategory.LogFiles,
              ReportSource.FolderContent, PathHelper.GetMacLogPath(),
              targetFolder: @"Logs\MAC\"
            )
        },
        {
          "MessageBrokerLogs",
          new ReportSpecification
            (
              "Message Broker Logs",
              ReportCategory.LogFiles,
              ReportSource.FolderContent,
              PathHelper.GetMessageBrokerLogPath(),
              targetFolder: @"Logs\MessageBroker\"
            )
        },
        {
          "SetupLogs",
          new ReportSpecification
            (
              "Setup Logs", ReportCategory.LogFiles, ReportSource.FolderContent, PathHelper.SetupLogPath(),
              pattern: "Access_Management_System_*",
              targetFolder: @"Logs\Setup\"
            )
        },
        {
          "MapViewLogs",
          new ReportSpecification
            (
              "Map View Logs", ReportCategory.LogFiles, ReportSource.FolderContent,
              PathHelper.MapViewLogPath(),
              targetFolder: @"Logs\Map View\"
            )
        },
        {
          "VisitorManagementLogs",
          new ReportSpecification
            (
              "Visitor Management Logs",
              ReportCategory.LogFiles,
              ReportSource.FolderContent, PathHelper.VisitorManagmentLogPath(),
              targetFolder: @"Logs\VisitorManagement\"
            )
        }
      };

      // Replaces the empty dictionary from the property initializer.
      return new BugReporterConfiguration {Sources = sourceSpecifications};
    }

    #endregion

    #region Properties

    /// <summary>
    /// Starts empty, so a configuration made with new has a usable dictionary. Its keys are ids
    /// such as "AMSRegistry", and its values say what to collect.
    /// </summary>
    public IDictionary<string, ReportSpecification> Sources { get; set; } = new Dictionary<string, ReportSpecification> ();

    #endregion
  }
}
