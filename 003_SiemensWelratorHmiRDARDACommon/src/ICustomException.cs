/*
 * Lets an exception supply its own text for error logs.
 */
namespace Siemens.Welrator.Hmi.RDA.RDACommon
{
    public interface ICustomException
    {
        string GetOutputMessage();
    }
}
