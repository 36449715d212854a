/*
 * Stores the values of one PLY element in an array ordered by position. GetValue looks up a value
 * by property name through the element type's property table. ToString writes all values as one
 * space-separated line. The array order must match the Index that each PlyProperty received when
 * it was added to the type.
 */
using System;
using System.Text;
using System.Globalization;


namespace Telviren.SDK.Data.IO.Ply
{
    public class PlyElement
    {
        #region Members

        private readonly Object[] _propertyValues;

        #endregion Members

        #region Constructor

        public PlyElement(PlyElementType elementType, object[] propertyValues)
        {
            ElementType = elementType;
            _propertyValues = propertyValues;
        }

        #endregion Constructor

        #region Properties
        public PlyElementType ElementType { get; private set; }
        #endregion Properties

        #region Methods

        public object GetValue(string property)
        {
            // The name is resolved to a slot through the type's Properties, so a name the type
            // lacks fails in that dictionary lookup before the array is read.
            return _propertyValues[ElementType.Properties[property].Index];
        }

        public override string ToString()
        {
            var result = new StringBuilder();

            var isFirst = true;
            foreach (var value in _propertyValues)
            {
                if (!isFirst)
                {
                    result.Append(" ");
                }

                // Invariant culture keeps a '.' as the decimal separator whatever the machine
                // locale.
                result.Append(string.Format(CultureInfo.InvariantCulture, "{0}", value));
                isFirst = false;
            }

            return result.ToString();
        }


        #endregion Methods
    }
}
