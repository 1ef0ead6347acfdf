/*
 * A project identified by Id, with a description.
 */
namespace Jalrebex.Selmenex.Domain.Model
{
    public class Project
    {
        public int Id { get; set; }

        public string Description { get; set; }
    }
}
