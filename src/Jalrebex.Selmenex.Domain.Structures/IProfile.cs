namespace Jalrebex.Selmenex.Domain.Structures
{
    /// <summary>
    /// The shared profile contract, under the name the domain code looks up.
    /// </summary>
    public interface IProfile : Jalrebex.Portable.Shared.Structures.IProfile
    {
    }
}
