using System;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Address and the other string properties are written as XML elements because they carry no
    /// XmlAttribute.
    /// </summary>
    [Serializable]
    public class CameraServer : ICameraServer
    {
        #region Public properties

        /// <summary>
        /// Recording
        /// </summary>
        public string Recoder { get; set; }

        /// <summary>
        /// Address
        /// </summary>
        public string Address { get; set; }

        public string Type { get; set; }

        #endregion Public properties

        #region Methods

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public CameraServer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public CameraServer(string type)
        {
            this.Type = type;
        }

        #endregion Methods

        #region ICameraServer Members

        public CameraWindowConfiguration CameraWindowConfiguration { get; set; }

        /// <summary>
        /// Exposes the concrete configuration through the interface; it is null until a
        /// configuration is assigned.
        /// </summary>
        public ICameraWindowConfiguration CameraWindowConfig
        {
            get { return this.CameraWindowConfiguration; }
        }

        #endregion ICameraServer Members
    }
}
