/*
 * Simple record of an id, a title and an image reference.
 */
namespace Jalrebex.Selmenex.Model
{
    public class Test
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
    }
}
