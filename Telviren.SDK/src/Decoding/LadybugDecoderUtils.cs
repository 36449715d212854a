/*
 * Helpers for Ladybug image data. One maps an image's size to a camera version. The others copy
 * structs to and from byte arrays by marshaling, so a struct can be read from or written into a
 * buffer at a byte offset.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Telviren.SDK.Decoding.Ladybug;

namespace Telviren.SDK.Decoding
{
    static class LadybugDecoderUtils
    {
        public static LadybugVersion version(ref LadybugImage image)
        {
            LadybugVersion version = LadybugVersion.Ladybug_unknown;

            // The version enum is keyed by pixel count. uiCols times uiRows is cast to int and
            // used only when it names a defined member; otherwise the result stays
            // Ladybug_unknown.
            if (Enum.IsDefined(typeof (LadybugVersion), (int) (image.uiCols*image.uiRows)))
            {
                version = (LadybugVersion) (int) (image.uiCols*image.uiRows);
            }

            return version;
        }

        public static T ToStruct<T>(this byte[] data, int offset = 0) where T : struct
        {
            int size = Marshal.SizeOf(typeof (T));

            // Copies exactly the marshaled size, starting at offset. If the buffer has fewer bytes
            // past offset, ArraySegment throws ArgumentException.
            byte[] d = new System.ArraySegment<byte>(data, offset, size).ToArray();
            GCHandle handle = GCHandle.Alloc(d, GCHandleType.Pinned);

            T structure = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            handle.Free();

            return structure;
        }

        public static byte[] ToBytes<T>( T s ) where T : struct
        {
            int size = Marshal.SizeOf( typeof( T ) );
            byte[] bytes = new byte[ size ];

            IntPtr arrayPointer = Marshal.AllocHGlobal( size );
            Marshal.StructureToPtr( s, arrayPointer, true );
            Marshal.Copy( arrayPointer, bytes, 0, size );
            Marshal.FreeHGlobal( arrayPointer );

            return bytes;
        }

        public static void Persist<T>(this byte[] data, T s, int offset = 0)  where T : struct
        {
            int size = Marshal.SizeOf( typeof( T ) );
            byte[] bytes = ToBytes<T>( s );

            // Overwrites size bytes of data starting at offset. The buffer must already be large
            // enough, or BlockCopy throws.
            Buffer.BlockCopy( bytes, 0, data, offset, size );
        }

    }
}
