using System;

namespace Rendalor.IO.Demo
{
  /// <summary>
  /// Sets the event parameters
  /// </summary>
  public class EventSettingShareObjeclpc : EventArgs
  {
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="setting">Set parameters</param>
    public EventSettingShareObjeclpc(Param setting)
    {
      // Stores the same Param reference passed to the event, not a copy.
      Setting = setting;
    }

    /// <summary>
    /// Parameter settings to manipulate
    /// </summary>
    public Param Setting { get; set; }
  }
}
