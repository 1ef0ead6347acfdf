/*
 * Identity and description pair; DescribedEntity is the serializable implementation.
 */
namespace Jalrebex.Portable.Shared
{
    public interface IDescribedEntity
    {
        string Identity { get; set; }

        string Description { get; set; }
    }
}
