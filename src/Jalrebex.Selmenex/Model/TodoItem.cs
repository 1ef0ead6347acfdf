/*
 * Stores a named to-do entry with notes and a done flag as a SQLite row keyed by an
 * auto-incremented ID.
 */
using SQLite;

namespace Jalrebex.Selmenex.Model
{
    public class TodoItem
    {
        public TodoItem()
        {
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string Name { get; set; }

        public string Notes { get; set; }

        public bool Done { get; set; }

        
    }
}
