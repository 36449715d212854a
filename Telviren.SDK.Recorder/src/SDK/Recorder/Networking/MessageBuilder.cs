/*
 * Builds outgoing request messages. Each call wraps a new RequestBase in a MessageBase, stamps it
 * with the next id and the given type, and fills the single payload property that the selector
 * lambda names.
 */
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using Telviren.Recorder.ControlMessages;
using System;

namespace Telviren.SDK.Recorder.Networking
{
    /// <summary>
    /// Builder class for messages that are sent over the network.
    /// </summary>
    internal class MessageBuilder
    {
        /// <summary>
        /// Counter shared by all calls on one builder. Interlocked.Increment gives concurrent
        /// callers distinct ids, the first message gets 1, and the counter wraps to negative after
        /// int.MaxValue.
        /// </summary>
        private int _messageId;

        public MessageBase GenerateMessage<T>(MessageType type, Expression<Func<RequestBase, T>> selector)
        {
            // The selector must be a plain property access such as r => r.Payload. Any other body
            // makes m or p null, and the next member access throws.
            var m = selector.Body as MemberExpression;
            var p = m.Member as PropertyInfo;
            MessageBase msg = new MessageBase
            {
                Request = new RequestBase
                {
                    Id = Interlocked.Increment(ref _messageId),
                    Type = type
                }
            };
            // Creates an empty payload with the property type's parameterless constructor, so that
            // type must have one.
            p.SetValue(msg.Request, Activator.CreateInstance(p.PropertyType), null);

            return msg;
        }

        public MessageBase GenerateMessage<T>(MessageType type, Expression<Func<RequestBase, T>> selector, T value)
        {
            var m = selector.Body as MemberExpression;
            var p = m.Member as PropertyInfo;
            MessageBase msg = new MessageBase
            {
                Request = new RequestBase
                {
                    Id = Interlocked.Increment(ref _messageId),
                    Type = type
                }
            };

            // Stores the caller's value as given, so passing null leaves that payload property
            // null.
            p.SetValue(msg.Request, value, null);

            return msg;
        }
    }
}
