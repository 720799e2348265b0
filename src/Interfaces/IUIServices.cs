/*
 * User messages plus Invoke, BeginInvoke and EndInvoke for running calls on the UI thread, and a
 * factory for progress displays.
 */
using System;

namespace Ixdalin.Ace.BugReporter.Interfaces
{
  public interface IUIServices: IDisplayUserMessage
  {
    IAsyncResult BeginInvoke(Delegate method);

    IAsyncResult BeginInvoke(Delegate method, object[] args);

    object EndInvoke(IAsyncResult asyncResult);

    object Invoke(Delegate method);

    object Invoke(Delegate method, object[] args);

    IDisplayProgressUI CreateDisplayProgressUI();
  }
}
