/*
 * Checks whether the bytes at the stream's current position look like one length-prefixed protobuf
 * message of type T. A fixed four-byte length prefix is read, then field headers are read and
 * skipped until that many bytes are consumed. A zero tag, or a tag that T does not declare,
 * rejects the message. The check advances the stream, so reading the message afterwards needs the
 * position moved back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    internal static class ProtobufMessageValidator<T>
    {
        /// <summary>
        /// Tags of T's public properties marked with ProtoMember, gathered once per T when the type
        /// is first used.
        /// </summary>
        private static readonly List<int> ValidFields =
            GetValidFields().ToList();

        public static bool ValidMessageAtCurrentPosition(Stream stream)
        {
            int length;
            if (!Serializer.TryReadLengthPrefix(stream, PrefixStyle.Fixed32,
                    out length))
                return false;

            if (length <= 0)
                return false;

            var reader = new ProtoReader(stream, RuntimeTypeModel.Default, null);
            while (reader.Position < length)
            {
                var field = reader.ReadFieldHeader();
                if (field == 0 || !ValidFields.Contains(field))
                    return false;

                reader.SkipField();
            }
            return true;
        }

        private static IEnumerable<int> GetValidFields()
        {
            foreach (var property in typeof (T).GetProperties())
            {
                var attribute =
                    property.GetCustomAttributes(
                        typeof (ProtoMemberAttribute), true)
                        .OfType<ProtoMemberAttribute>()
                        .FirstOrDefault();

                if (attribute == null)
                    continue;

                yield return attribute.Tag;
            }
        }
    }
}
