/*
 * Attribute holding one free-form key and value pair as strings.
 */
namespace Telviren.SDK.Interfaces.Messages.Attributes
{
    public interface IGenericAttribute : IAttribute
    {
        string Key { get; set; }
        string Value { get; set; }
    }
}
