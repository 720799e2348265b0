/*
 * A progress display that a worker starts (manually or timer-driven), updates and finishes,
 * polling Cancel to stop early.
 */
namespace Ixdalin.Ace.BugReporter.Interfaces
{
  public interface IDisplayProgressUI
  {
    bool Cancel { get; }

    bool Visible { get; set; }

    void StartProgressBar ();

    void StartAutoProgressBar (string captionString, string szInfo, int timerInterval);

    void FinishProgressBar ();

    void UpdateProgressDisplay (UpdateProgressArgs progressData);
  }
}
