/*
 * Command codes; ExitApplication, with value 1, is the only one defined.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACore
{
    public enum CommandCode
    {
        ExitApplication = 1,
    }
}
