using System;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat
{
	/// <summary>
	/// The abstract base class <see cref="FramesBuilderBase" /> fulfills the following purpose:
	/// 1. It provides specific data members that are needed for its derived classes
	/// 1. It provides a higher abstraction for objects that are provided by the <see cref="IRecordingInfo" /> instance that it requires.
	/// </summary>
	public abstract class FramesBuilderBase : IFramesBuilder
    {
        /// <summary>
		/// Gets the recording meta-information that belongs to the video file.
		/// </summary>
		/// <value>The recording meta-information that belongs to the video file.</value>
		protected IRecordingInfo RecordingInfo { get; private set; }
        
        /// <summary>
        /// Gets the concrete implementation for the <see cref="IFrameFactory" />.
        /// </summary>
        /// <value>The frame factory.</value>
        protected IFrameFactory FrameFactory { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FramesBuilderBase" /> class.
        /// </summary>
        /// <param name="recordingInfo">The recording information that belongs to the video file when it was recording.</param>
        /// <param name="factory">The frame factory implementation.</param>
        protected FramesBuilderBase(IRecordingInfo recordingInfo, IFrameFactory factory)
		{
			this.RecordingInfo = recordingInfo;
            this.FrameFactory = factory;
		}

        /// <summary>
        /// Builds the frames from the recording information.
        /// </summary>
        /// <returns>The list of frames after they have been build.</returns>
        public abstract IFramesDataSet BuildFrames();

		/// <summary>
		/// Raises the <see cref="E:Completed" /> event.
		/// </summary>
		protected void OnCompleted()
		{
			// The handler is copied to a local first so that an unsubscribe on another thread
			// cannot null it between the check and the call.
			var tmp = this.Completed;

			if (tmp != null) tmp(this);
		}

        /// <summary>
        /// Raises the <see cref="E:Progress" /> event.
        /// </summary>
        /// <param name="progress">The progress value.</param>
        /// <param name="totalSteps">The maximum number of steps that there can minimally be.</param>
        protected void OnProgress(int progress, int totalSteps)
        {
            OnProgress(progress, totalSteps, null);
        }

        /// <summary>
        /// Raises the <see cref="E:Progress" /> event.
        /// </summary>
        /// <param name="progress">The progress value.</param>
        /// <param name="totalSteps">The maximum number of steps that there can minimally be.</param>
        protected void OnProgress(int progress, int totalSteps, string message)
        {
            // Same local copy as in OnCompleted, for the same race.
            var tmp = this.Progress;

            if (tmp != null) tmp(this, new ProgressEventArgs(progress, totalSteps, message));
        }

        /// <summary>
        /// Instructs that building the frames has finished.
        /// </summary>
        public event CompletedEventHandler Completed;

        /// <summary>
        /// Instructs that some progress has been made.
        /// </summary>
        public event ProgressEventHandler Progress;
	}
}
