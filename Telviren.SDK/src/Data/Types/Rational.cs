/*
 * Numerator and denominator stored under protobuf tags 1 and 2. ToString prints "3 / 4" without
 * dividing, so den may be 0.
 */
using ProtoBuf;
using System;

namespace Telviren.SDK.Data.Types
{
    [Serializable]
    [ProtoContract]
    public class Rational
    {
        [ProtoMember(1)]
        public int num{ get; set; }
        [ProtoMember(2)]
        public int den { get; set; }

        public override string ToString()
        {
            return num.ToString() + " / " + den.ToString();
        }
    }
}
