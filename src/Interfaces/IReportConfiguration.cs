/*
 * Report settings: validation, adding and clearing info text, the output file path, the current
 * source configuration, and whether a database action is selected.
 */
using Ixdalin.Ace.BugReporter.Configurations;

namespace Ixdalin.Ace.BugReporter.Interfaces
{
  public interface IReportConfiguration
  {
    bool IsValid ();

    void AddInfo (string info, params object[] Params);

    void ClearInfo ();

    string BugReportPathFileName { get; set; }

    BugReporterConfiguration GetCurrentConfiguration ();

    bool IsDataBaseActionSelected ();
  }
}
