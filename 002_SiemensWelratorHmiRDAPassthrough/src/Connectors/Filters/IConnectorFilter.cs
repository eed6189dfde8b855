using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;
using System.Threading.Tasks;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors.Filters
{
    /// <summary>
    /// 连接器的处理过滤接口 Rfc2217协议过滤、队列过滤、线程执行过滤等
    /// </summary>
    public interface IConnectorFilter
    {
        /// <summary>
        /// 处理发送消息
        /// </summary>
        /// <param name="sendMsg"></param>
        /// <returns></returns>
        Task<ActionResult> ProcessSendMessageAsync(PassthroughMsg sendMsg);

        /// <summary>
        /// 处理接收消息
        /// </summary>
        /// <param name="readMsg"></param>
        /// <returns></returns>
        Task<ActionResult> ProcessReadMessageAsync(PassthroughMsg readMsg);
    }
}
