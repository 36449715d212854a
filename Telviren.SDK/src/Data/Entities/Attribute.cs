using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Entities
{
    /// <summary>
    /// Plain named value; name and value are fixed at construction.
    /// </summary>
    public class Attribute : IAttribute
    {
        public Attribute(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
