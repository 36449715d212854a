using Telviren.SDK.Data.Types;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Some values of each frame of a data set, as one matrix row per frame, so that they can be
    /// interpolated over the frames.
    /// </summary>
    public interface IFramesDatasetMatrixView
    {
        /// <summary>
        /// Number of frames.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The values of frame index as a one-row matrix.
        /// </summary>
        GeneralMatrix View(int index);

        /// <summary>
        /// Writes row i of matrix into frame index + i.
        /// </summary>
        void Update(int index, GeneralMatrix matrix);

        /// <summary>
        /// False when the frame's values are missing and are to be interpolated.
        /// </summary>
        bool Valid(int index);
    }
}
