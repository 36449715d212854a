using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Post-processing settings of a context, read and written with Get/SetAdjustmentParameters.
    /// Flags are one byte each, as in the native record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LadybugAdjustmentParameters
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool doAdjustment;

        /// <summary>
        /// False for automatic, true for the manual blackLevel.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool blackLevelAdjustmentType;
        public float blackLevel;

        public LadybugGainAdjustmentType gainAdjustmentType;
        public LadybugAutoExposureRoi gainRoi;
        [MarshalAs(UnmanagedType.I1)]
        public bool considerGammaInGainAdjustment;
        public float gainManualValue;
        public float exposureTarget;
        public float exposureCompensation;

        public LadybugAdjustmentType whiteBalanceAdjustmentType;
        public float gainRed_ManualValue;
        public float gainBlue_ManualValue;

        /// <summary>
        /// False for pointwise gamma, true for the manual gammaManualValue.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool gammaAdjustmentType;
        public float gammaManualValue;

        public LadybugSmearCorrectionType smearAlgo;
        [MarshalAs(UnmanagedType.I1)]
        public bool noiseReduction;
        public float saturation;

        public LadybugAdjustmentType blackLevellingType;
        public LadybugAdjustmentType whiteLevellingType;
        public double blackPointManual;
        public double whitePointManual;
    }
}
