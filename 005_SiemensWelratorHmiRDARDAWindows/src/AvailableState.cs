/*
 * Activation states with spaced numeric values (0, 10, 15, 20), not consecutive indexes.
 */
namespace Siemens.Welrator.Hmi.RDA.RDAWindows.Enums
{
  public enum State
  {
    Unactive = 0,
    Actived = 10,
    Expired = 15,
    Frozen = 20,
  }
}
