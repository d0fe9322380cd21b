using System;

namespace Rendalor.IO.Demo
{
  /// <summary>
  /// Class dc data sharing and processing between the two training applications with the answer to events
  /// </summary>
  public class DataShareObjeclpc : MarshalByRefObject
  {
    public delegate void UpdateSettingEventHandler(EventSettingShareObjeclpc e);

    private UpdateSettingEventHandler _UpdateSettingEventHandler;
    /// <summary>
    /// Subscribers are combined into one delegate, so an exception in any handler stops the
    /// handlers after it.
    /// </summary>
    public event UpdateSettingEventHandler OnSettingParamEventHandler
    {
      // Retry until no other thread swapped the handler field between the read and the write, so
      // concurrent subscriptions are never lost.
      add
      {
        UpdateSettingEventHandler current;
        UpdateSettingEventHandler combined;
        do
        {
          current = _UpdateSettingEventHandler;
          combined = (UpdateSettingEventHandler)Delegate.Combine(current, value);
        } while (System.Threading.Interlocked.CompareExchange
            (ref _UpdateSettingEventHandler, combined, current) != current);
      }
      // Same retry loop as add; removing a handler that is not subscribed leaves the list
      // unchanged.
      remove
      {
        UpdateSettingEventHandler current;
        UpdateSettingEventHandler remaining;
        do
        {
          current = _UpdateSettingEventHandler;
          remaining = (UpdateSettingEventHandler)Delegate.Remove(current, value);
        } while (System.Threading.Interlocked.CompareExchange
            (ref _UpdateSettingEventHandler, remaining, current) != current);
      }
    }

    /// <summary>
    /// Trigger events to notify the test application called 
    /// </summary>
    /// <param name="setting">Set the parameters</param>
    public void UpdateSettingParameter(Param setting)
    {
      // Setting is only stored while at least one handler is subscribed; with none, the call
      // leaves Setting unchanged.
      // The handlers are read once, so an unsubscribe on another thread cannot empty them
      // between the check and the call.
      UpdateSettingEventHandler handler = _UpdateSettingEventHandler;
      if (handler != null)
      {
        Setting = setting;
        // Handlers run synchronously on the calling thread, so this call returns only after every
        // subscriber finishes.
        handler(new EventSettingShareObjeclpc(setting));
      }
    }

    /// <summary>
    /// public member variables
    /// </summary>
    public Param Setting { get; set; }
  }


  /// <summary>
  /// Holds a Setting but raises no event, so readers must poll it.
  /// </summary>
  public class DataShareObjeclpc2 : MarshalByRefObject
  {
    /// <summary>
    /// public member variables
    /// </summary>
    public Param Setting { get; set; }
  }
}
