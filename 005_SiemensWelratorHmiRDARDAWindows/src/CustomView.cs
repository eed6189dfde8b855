// Helper/ThemeHelper imports this namespace; nothing in it is used.
namespace Siemens.Welrator.Hmi.RDA.RDAWindows.CustomView
{
}
