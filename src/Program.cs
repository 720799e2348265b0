using System;
using System.IO;
using System.Windows.Forms;
using Ixdalin.Ace.BugReporter.Configurations;
using Ixdalin.Ace.BugReporter.Forms;
using Ixdalin.Ace.BugReporter.Other;
using Newtonsoft.Json;

namespace Ixdalin.Ace.BugReporter
{
  public static class Program
  {
    #region Methods: Static

    /// <summary>
    /// The first argument names the configuration file; without it, the one beside the program.
    /// </summary>
    [STAThread]
    private static void Main (string[] args)
    {
      Application.EnableVisualStyles ();
      var path = args.Length > 0 ? args[0] : Path.Combine (AppDomain.CurrentDomain.BaseDirectory, AppConstants.DefaultConfigFilename);
      Application.Run (new MainForm (LoadConfiguration (path)));
    }

    /// <summary>
    /// Reads the JSON configuration file; without one, the default configuration.
    /// </summary>
    public static BugReporterConfiguration LoadConfiguration (string path)
    {
      return File.Exists (path)
        ? JsonConvert.DeserializeObject<BugReporterConfiguration> (File.ReadAllText (path))
        : BugReporterConfiguration.CreateDefault ();
    }

    #endregion
  }
}
