/*
 * Menu entry with an id, title and icon; its type starts as Settings unless a caller sets another.
 */
namespace Jalrebex.Selmenex.Model
{
    public class MenuItem
    {
        public MenuItem()
        {
            MenuType = MenuType.Settings;
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }

        public MenuType MenuType { get; set; }
    }
}
