namespace Siemens.Welrator.Hmi.RDA.RDAWindows
{
  /// <summary>
  /// The values are explicit and non-contiguous; integer casts name only these four.
  /// </summary>
  public enum AvailableState
  {
    Unactive = 0,
    Actived = 10,
    Expired = 15,
    Frozen = 20,
  }
}
