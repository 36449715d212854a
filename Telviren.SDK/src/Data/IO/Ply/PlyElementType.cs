/*
 * Describes one kind of PLY element: its name, how many instances it has, and its properties keyed
 * by name. ToString renders the element and property lines of a PLY header. AddProperty gives each
 * property the next free position, and PlyElement uses that position to index its value array.
 */
using System;
using System.Text;
using System.Collections.Generic;


namespace Telviren.SDK.Data.IO.Ply
{
    public class PlyElementType
    {
        #region Constructor

        public PlyElementType()
        {
            Properties = new Dictionary<string, PlyProperty>();
        }

        #endregion Constructor

        #region Properties
        public string Name { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// Gets the properties. Use this collection only for reading the header 
        /// data. To access the actual values use the Element class.
        /// </summary>
        /// <value>The properties.</value>
        public IDictionary<string, PlyProperty> Properties { get; set; }
        #endregion Properties

        #region Methods

        public void AddProperty(PlyProperty property)
        {
            // Index is taken from the count before the add, so the first property gets 0 and the
            // second gets 1. A duplicate name throws in Add after Index has already been set on
            // the rejected property.
            property.Index = Properties.Count;
            Properties.Add(property.Name, property);
        }

        public override string ToString()
        {
            var header = new StringBuilder("element ");
            header.Append(Name + " " + Count);
            header.Append(Environment.NewLine);

            foreach (var property in Properties)
            {
                header.Append("property " + property.Value.TypeName + " " + property.Value.Name + Environment.NewLine);
            }

            return header.ToString();
        }
        #endregion Methods
    }
}
