using System;
using System.Collections.Generic;
using Telviren.SDK.Decoding.Interfaces;

namespace Telviren.SDK.Decoding
{
    /// <summary>
    /// Contains an unmanaged encoded image.
    /// </summary>
    public class EncodedImage : IEncodedStreamImage
    {
        #region Private Fields
        /// <summary>
        /// This holds the grabber capture time exposed through GrabberStamp, which is separate from
        /// the Pts value.
        /// </summary>
        private DateTime _dateTime;
        private IImageCodec _codec;
        /// <summary>
        /// The array is stored by reference, so later changes by the caller show through ImageData.
        /// </summary>
        private byte[] _buffer;
        /// <summary>
        /// This stays null until it is assigned, so readers must handle a missing list.
        /// </summary>
        private List<int> _streamIndices;
        private uint _pts;
        private bool _isKeyFrame;
        #endregion

        /// <summary>
        /// Gets or sets the pts.
        /// </summary>
        /// <value>
        /// The pts.
        /// </value>
        public virtual UInt32 Pts
        {
            get
            {
                return _pts;
            }

            set
            {
                // The value is stored unsigned, so a negative number cannot be represented.
                _pts = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is key frame.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is key frame; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsKeyFrame
        {
            get
            {
                return _isKeyFrame;
            }

            set
            {
                _isKeyFrame = value;
            }
        }

        /// <summary>
        /// Gets or sets the date time.
        /// </summary>
        /// <value>
        /// The date time.
        /// </value>
        public virtual DateTime GrabberStamp
        {
            get
            {
                return _dateTime;
            }

            set
            {
                _dateTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the streamIndices.
        /// </summary>
        /// <value>
        /// The streamIndices.
        /// </value>
        public virtual List<int> StreamIndices
        {
            get { return _streamIndices; }
            // The list is stored by reference, so the caller and this instance share later changes
            // to it.
            set { _streamIndices = value; }
        }

        /// <summary>
        /// Gets or sets the codec.
        /// </summary>
        /// <value>
        /// The codec.
        /// </value>
        public virtual IImageCodec Codec
        {
            get
            {
                return _codec;
            }

            set
            {
                _codec = value;
            }
        }

        /// <summary>
        /// Gets or sets the image data.
        /// </summary>
        /// <value>
        /// The image data.
        /// </value>
        public virtual byte[] ImageData
        {
            get
            {
                return _buffer;
            }

            set
            {
                // Null is accepted, so consumers must check for missing data before decoding.
                _buffer = value;
            }
        }
    }
}
