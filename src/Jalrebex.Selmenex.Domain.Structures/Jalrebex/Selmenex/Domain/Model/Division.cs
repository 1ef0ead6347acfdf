using System.Collections.Generic;

namespace Jalrebex.Selmenex.Domain.Model
{
    /// <summary>
    /// A division with its projects. Projects is not initialised and stays null until assigned.
    /// </summary>
    public class Division
    {
        public int Id { get; set; }

        public string Description { get; set; }

        public List<Project> Projects { get; set; }
    }
}
