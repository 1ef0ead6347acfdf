namespace Jalrebex.Portable.Shared.Structures
{
    /// <summary>
    /// Marks a type that may be serialized.
    /// </summary>
    public interface ICanSerialize
    {
    }
}
