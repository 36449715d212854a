/*
 * Carries a single repair setting, a flag saying whether whole streams are processed.
 */
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.Common
{
    internal class RecordingRepairerOptions : IRecordingRepairerOptions
    {
        public bool ProcessEntireStreams
        {
            get;
            set;
        }
    }
}
