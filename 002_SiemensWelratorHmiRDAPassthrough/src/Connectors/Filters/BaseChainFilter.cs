/*
 * Passes connector messages along a singly linked chain of filters: each override can handle or
 * rewrite a message, then call the base method, which forwards it to NextFilter or, at the chain's
 * end, reports success.
 */
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors.Filters;

public abstract class BaseChainFilter : IConnectorFilter
{
    public IConnectorFilter? NextFilter { get; set; }
    protected BaseChainFilter(IConnectorFilter? nextFilter = null)
    {
        NextFilter = nextFilter;
    }
    public virtual async Task<ActionResult> ProcessSendMessageAsync(PassthroughMsg sendMsg)
    {
        if (NextFilter != null)
        {
            return await NextFilter.ProcessSendMessageAsync(sendMsg);
        }
        return ActionResult.Success();
    }
    public virtual async Task<ActionResult> ProcessReadMessageAsync(PassthroughMsg receivedMsg)
    {
        if (NextFilter != null)
        {
            return await NextFilter.ProcessReadMessageAsync(receivedMsg);
        }
        return ActionResult.Success();
    }
}
