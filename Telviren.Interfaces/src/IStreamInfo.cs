using System;
using System.Collections.Generic;
using Telviren.Interfaces.Drawing;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;

namespace Telviren.Interfaces
{
    /// <summary>
    /// Informations to a stream beside the absolut informations
    /// </summary>
    public interface IStreamInfo
    {
        /// <summary>
        /// Drawing informations for dawing an timeline
        /// </summary>
        IStreamDrawer StreamDrawer { get; set; }

        /// <summary>
        /// Return the Width of a stream
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Return the Height of a stream
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Index of the Stream within the data set
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Index, from which the stream starts 
        /// </summary>
        int StartFrom { get; set; }

        /// <summary>
        /// Name of the stream for displaying in UI and logging
        /// </summary>
        string Name { get; }

        /// <summary>
        /// list of bytes on which the offset later is used to get images
        /// </summary>
        List<byte> Frames { get; set; }

        /// <summary>
        /// Indicates if a stream is an image
        /// </summary>
        bool IsImage { get; }

        /// <summary>
        /// Indicates if a stream is an audio
        /// </summary>
        bool IsAudio { get; }

        /// <summary>
        /// Returns a frame with an index for a list of recordings
        /// </summary>
        /// <param name="recordings">Recordings to fetch the frame from</param>
        /// <param name="index">Index of image which should be returned</param>
        /// <returns>Frame with index</returns>
        IFrame GetFrame(List<Recording> recordings, int index);
        
        /// <summary>
        /// Delete all fragments from stream
        /// </summary>
        void removeFragments();

        /// <summary>
        /// Updates the intensities (max amplitude of waveforms)
        /// </summary>
        /// <param name="offset">offset for updating</param>
        /// <param name="value">new value of amplitude at offset</param>
        void Intensity(int offset, double value);

        /// <summary>
        /// Adds a new fragment to a stream
        /// </summary>
        /// <param name="fragment"></param>
        void addFragment(IStreamFragment fragment);

        /// <summary>
        /// Returns the totalnumber of frames
        /// </summary>
        /// <returns>Number of frames</returns>
        int getTotalNrFrames();

        /// <summary>
        /// Returns the intensity of a stream for a special length
        /// </summary>
        /// <param name="ofsset">offset</param>
        /// <param name="length">length in frames</param>
        /// <returns>List of intensities</returns>
        List<double> Intensity(int ofsset, int length);

        /// <summary>
        /// Return all fragments of a stream
        /// </summary>
        /// <returns>Fragments</returns>
        List<IStreamFragment> GetFragments();
        
        /// <summary>
        /// Returns all images from the given stream within the timeline of the given recordings
        /// </summary>
        /// <param name="provider">The frame contents provider that is carrying the complete DataSetCreator decorator tree</param>
        /// <param name="recordings">Recordings to take frames from</param>
        /// <param name="index">Index of images timeline as vector</param>
        /// <returns></returns>
        IEnumerable<IFrameImage> GetImages(FrameContentsProvider provider, List<Recording> recordings, int index);
    }
}
