/*
 * Attribute that carries one integer Order value, set through the constructor and read-only
 * afterwards.
 */
using System;

namespace Telviren.Recorder.Frontend.Core.Attributes
{
    public class OrderAttribute : Attribute
    {
        public int Order { get; private set; }

        public OrderAttribute(int order)
        {
            Order = order;
        }
    }
}
