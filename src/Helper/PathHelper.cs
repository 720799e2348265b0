using System;
using System.IO;
using Ixdalin.Ace.BugReporter.Other;

namespace Ixdalin.Ace.BugReporter.Helper
{
  /// <summary>
  /// The folders of the product's files; null where the install path they lie under is not found.
  /// </summary>
  public static class PathHelper
  {
    #region Methods: Static

    public static string GetMessageBrokerConfigPath () => Combine (CommonDataPath, @"MessageBroker\Config");

    public static string GetMessageBrokerLogPath () => Combine (CommonDataPath, @"MessageBroker\Logs");

    public static string GetEventsPath () => Combine (CommonDataPath, "Events");

    public static string VisitorManagmentLogPath () => Combine (CommonDataPath, @"VisitorManagement\Logs");

    public static string GetDmsLogPath () => Combine (RegistryHelper.GetServerInstallPath (), "Logs");

    public static string GetMacLogPath () => Combine (RegistryHelper.GetClientInstallPath (), "Logs");

    public static string MapViewLogPath () => Combine (RegistryHelper.GetMapViewInstallPath (), "Logs");

    /// <summary>
    /// The setup writes its logs, named Access_Management_System_*, to the temp folder.
    /// </summary>
    public static string SetupLogPath () => Path.GetTempPath ();

    #endregion

    #region Methods: Private

    private static string CommonDataPath =>
      Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData), AppConstants.PublisherName, AppConstants.ProductFamily);

    private static string Combine (string root, string folder) => root == null ? null : Path.GetFullPath (Path.Combine (root, folder));

    #endregion
  }
}
