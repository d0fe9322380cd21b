using System;

namespace Rendalor.IO.Demo
{
  /// <summary>
  /// Frequency unit
  /// </summary>
  public enum FreqUnit
  {
    /// <summary>
    /// Members take the default values 0 to 3, so reordering them changes what a stored number
    /// means.
    /// </summary>
    Hz,
    kHz,
    MHz,
    GHz
  }

  /// <summary>
  /// Parameter set
  /// </summary>
  [Serializable]
  public class Param
  {
    /// <summary>
    /// Frequency units
    /// </summary>
    public FreqUnit freq_unit;
    /// <summary>
    /// frequency
    /// </summary>
    public string frequency;
    /// <summary>
    /// span
    /// </summary>
    public string span;
  }
}
