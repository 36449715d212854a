namespace Telviren.SDK.Interfaces.Geometries
{
    ///<summary>
    /// ICoordinate interface.
    ///
    /// Represents a Coordinate, whether it be raster ot world space.
    ///
    /// Provides a property to get and set the 'X' value, a property to get and set the 'Y' value, and a a property to get and set the 'Z' value (if any).
    ///</summary>
    public interface ICoordinate
    {
        ///<summary>
        /// Gets or sets the double that represents the 'X'.
        /// </summary>
        /// <value>The X.</value>
        double X { get; set; }

        ///<summary>
        /// Gets or sets the double that represents the 'Y'.
        /// </summary>
        /// <value>The Y.</value>
        double Y { get; set; }

        ///<summary>
        /// Gets or sets the double that represents the 'Z'.
        /// </summary>
        /// <value>The Z.</value>
        double Z { get; set; }
    }    
}
