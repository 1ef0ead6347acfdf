/*
 * String key and value contract implemented by PropertyValue.
 */
using Jalrebex.Portable.Shared.Structures;

namespace Jalrebex.Portable.Shared.interfaces
{
    public interface IPropertyValue
    {
        string Key { get; set; }

        string Value { get; set; }
    }
}
