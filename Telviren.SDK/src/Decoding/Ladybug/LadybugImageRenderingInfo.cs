/*
 * Mirrors a native block of graphics-adapter and OpenGL capability data so it can be marshalled to
 * and from unmanaged code, and formats that data as a multi-line report. Strings are fixed-size
 * inline character buffers and flags are single bytes. A trailing padding block sets the total
 * size the native side expects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{

    public struct LadybugImageRenderingInfo
    {

        /// <summary>
        /// Each ByValTStr field takes a fixed inline buffer of SizeConst characters, terminator
        /// included, so the marshaller cuts longer text to fit. Changing any SizeConst shifts every
        /// later field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszDeviceDescription;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszAdapterString;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszBiosString;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszChipType;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszDacType;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszInstalledDisplayDriver;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string pszDriverVersion;

        public ulong ulMemorySize;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string pszOpenGLVersion;

        /// <summary>
        /// Marshalled as one byte rather than the default four-byte Windows BOOL, which keeps the
        /// following fields at their native offsets.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool bPBO;

        [MarshalAs(UnmanagedType.I1)]
        public bool bFBO;

        public uint uiMaxTextureSize;

        public uint uiMaxViewPortWidth;

        public uint uiMaxViewPortHeight;

        public uint uiMaxRenderbufferSize;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string pszOpenGLVendor;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string pszOpenGLRenderer;

        [MarshalAs(UnmanagedType.I1)]
        public bool bPBuffer;

        public Reserved reserved;

        /// <summary>
        /// Size makes the marshalled struct occupy 3916 bytes, although it declares only one uint.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 3916)]
        [UnsafeValueType]
        public struct Reserved
        {
            public uint FixedElementField;
        }

        /// <summary>
        /// Builds the report line by line in an order that differs from the field declaration
        /// order. Strings print exactly as marshalled, including any truncation.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder oText = new System.Text.StringBuilder();

            oText.Append("\n*** Rendering Info ***\n");
            oText.Append("FBO supported: ").Append(bFBO).Append("\n");
            oText.Append("BPO supported: ").Append(bPBO).Append("\n");
            oText.Append("Pixel buffer supported: ").Append(bPBuffer).Append("\n");
            oText.Append("Adapter: ").Append(pszAdapterString).Append("\n");
            oText.Append("BIOS string: ").Append(pszBiosString).Append("\n");
            oText.Append("Chip type: ").Append(pszChipType).Append("\n");
            oText.Append("DAC type: ").Append(pszDacType).Append("\n");
            oText.Append("Device description: ").Append(pszDeviceDescription).Append("\n");
            oText.Append("Driver version: ").Append(pszDriverVersion).Append("\n");
            oText.Append("Installed display driver(s): ").Append(pszInstalledDisplayDriver).Append("\n");
            oText.Append("OpenGL renderer: ").Append(pszOpenGLRenderer).Append("\n");
            oText.Append("OpenGL vendor: ").Append(pszOpenGLVendor).Append("\n");
            oText.Append("OpenGL version: ").Append(pszOpenGLVersion).Append("\n");
            oText.Append("Max texture size: ").Append(uiMaxTextureSize).Append("\n");
            oText.Append("Max viewport height: ").Append(uiMaxViewPortHeight).Append("\n");
            oText.Append("Max viewport width: ").Append(uiMaxViewPortWidth).Append("\n");
            oText.Append("Max render buffer size: ").Append(uiMaxRenderbufferSize).Append("\n");
            // Integer division by 1,048,576 truncates to whole megabytes: 536870912 bytes prints
            // as 512 MB, and anything under 1 MB prints as 0 MB.
            oText.Append("Memory size: ").Append(ulMemorySize / (1024 * 1024)).Append(" MB\n");

            return oText.ToString();
        }

    };
}
