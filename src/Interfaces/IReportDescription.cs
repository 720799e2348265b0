/*
 * The description of a bug report: title, text, date, time and zip password are read-only, and
 * reporter and client names are settable.
 */
namespace Ixdalin.Ace.BugReporter.Interfaces
{
  public interface IReportDescription
  {
    bool IsValid ();

    string BugDescription { get;}

    string BugTitle { get;}

    string ReporterUserName { get; set; }

    string ClientName { get; set; }

    string BugDate { get;}

    string BugTime { get;}

    string ZipPassword { get;}
  }
}
