/*
 * Gathers one user's logon and display name with lists of roles, projects, divisions and
 * properties, plus any messages.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class ApplicationUserRoleDto
    {
        /// <summary>
        /// Properties starts as an empty list and stays non-null until a caller assigns it. Roles,
        /// Projects and Divisions have no initializer, so they start null.
        /// </summary>
        private List<ApplicationUserPropertyDto> _properties = new List<ApplicationUserPropertyDto>();

        public int UserId { get; set; }

        public string Logon { get; set; }

        public string DisplayName { get; set; }

        public List<ApplicationRoleDto> Roles { get; set; }

        public List<MyProjectDto> Projects { get; set; }

        public List<MyDivisionDto> Divisions { get; set; }

        public List<ApplicationUserPropertyDto> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        public MessageDto[] Messages { get; set; }
    }
}
