/*
 * Abstract connector that passes outgoing and incoming messages through a chain of filters, with
 * the connector itself as the innermost link. InitFilter builds the chain from the types in
 * FilterConfig, so it must run after that list is filled. Sends go through
 * Filter.ProcessSendMessageAsync, and the chain ends in this class's handler, which passes data
 * messages to a subclass overload. Reads go through Filter.ProcessReadMessageAsync, and the chain
 * ends by raising OnReceiveData.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors.Filters;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Enums;
using Siemens.Welrator.Hmi.RDA.Passthrough.Library.Models;

namespace Siemens.Welrator.Hmi.RDA.Passthrough.Library.Connectors
{
    /// <summary>
    /// 基类连接器
    /// </summary>
    public abstract class BaseConnector : IConnectorFilter, IAsyncDisposable, IDisposable
    {
        /// <summary>
        /// 数据连接状态
        /// </summary>
        public bool IsConnected { get; protected set; } = false;
        
        /// <summary>
        /// 数据连接是否正在关闭。
        /// </summary>
        public bool IsDisposing { get; protected set; } = false;

        /// <summary>
        /// Entry point of the chain: each send or read call starts here and passes inward until it
        /// reaches this connector.
        /// </summary>
        public IConnectorFilter Filter { get; protected set; }
        /// <summary>
        /// The types take effect only when InitFilter runs, and they are applied in list order.
        /// </summary>
        public List<Type> FilterConfig { get; set; }

        protected BaseConnector()
        {
            FilterConfig = new List<Type>();
            Filter = this;
        }

        /// <summary>
        /// 根据处理链的配置初始化处理链
        /// </summary>
        public void InitFilter()
        {
            // Resetting to this connector first lets repeated calls rebuild the chain rather than
            // stack onto the old one.
            Filter = this;
            var baseCtorTypes = new []{typeof(IConnectorFilter)};
            foreach(var filterType in FilterConfig)
            {
                // A type is skipped silently if it is not a BaseChainFilter or has no constructor
                // that takes a single IConnectorFilter.
                if(!typeof(BaseChainFilter).IsAssignableFrom(filterType))
                {
                    continue;
                }
                var ctor = filterType.GetConstructor(baseCtorTypes);
                if(ctor == null)
                {
                    continue;
                }
                // Each new filter receives the current head as its argument. For example, config
                // [A, B] gives B(A(this)), so B is called first.
                Filter = (IConnectorFilter)ctor.Invoke(new object[] { Filter });
            }
        }
        
        /// <summary>
        /// 数据通道关闭事件。
        /// </summary>
        public event EventHandler<EventArgs> OnDisconnected;

        /// <summary>
        /// 数据到达事件。
        /// </summary>
        public event EventHandler<ReceiveDataEventArgs> OnReceiveData;

        public virtual Task<ActionResult> ConnectAsync(CancellationToken token = default(CancellationToken))
        {
            IsConnected = true;
            return Task.FromResult(ActionResult.Success());
        }

        public virtual Task<ActionResult> DisconnectAsync(bool notify = true)
        {
            IsConnected = false;
            if (notify)
            {
                OnDisconnected?.Invoke(this, new EventArgs());
            }
            return Task.FromResult(ActionResult.Success());
        }


        public Task<ActionResult> SendDataAsync(PassthroughMsg data)
        {
            var dataList = new List<PassthroughMsg>() { data };
            return SendMessagesAsync(dataList);
        }

        protected virtual async Task<ActionResult> SendMessagesAsync(List<PassthroughMsg> data)
        {
            foreach (var passthroughMsg in data)
            {
                var feedback = await Filter.ProcessSendMessageAsync(passthroughMsg);
                // The first failure stops the loop and returns that result, so later messages are
                // never sent.
                if (feedback.Status == ActionStatus.Fail)
                {
                    return feedback;
                }
            }
            return ActionResult.Success();
        }

        protected virtual async Task ReadMessagesAsync(List<PassthroughMsg> data)
        {
            foreach (var passthroughMsg in data)
            {
                var feedback = await Filter.ProcessReadMessageAsync(passthroughMsg);
                // A failure drops the remaining messages, and no result is reported.
                if (feedback.Status == ActionStatus.Fail)
                    return;
            }
        }

        public virtual Task<ActionResult> ProcessSendMessageAsync(PassthroughMsg sendMsg)
        {
            // Messages that are not data messages count as success here and never reach the
            // subclass.
            if (sendMsg is not PassthroughDataMsg dataMsg)
            {
                return Task.FromResult(ActionResult.Success());
            }
            return ProcessSendMessageAsync(dataMsg);
        }
        
        protected abstract Task<ActionResult> ProcessSendMessageAsync(PassthroughDataMsg sendMsg);

        /// <summary>
        /// Innermost end of the read path, reached after every filter has handled the message.
        /// </summary>
        public Task<ActionResult> ProcessReadMessageAsync(PassthroughMsg receivedMsg)
        {
            OnReceiveData?.Invoke(this, new ReceiveDataEventArgs(receivedMsg));
            return Task.FromResult(ActionResult.Success());
        }

        public virtual ValueTask DisposeAsync()
        {
            if (IsDisposing)
                return ValueTask.CompletedTask;
            Dispose();
            return ValueTask.CompletedTask;
        }

        public virtual void Dispose()
        {
            // The IsDisposing guard makes any repeated Dispose or DisposeAsync call do nothing.
            if (IsDisposing)
                return;
            IsDisposing = true;
            FilterConfig.Clear();
        }
    }
}
