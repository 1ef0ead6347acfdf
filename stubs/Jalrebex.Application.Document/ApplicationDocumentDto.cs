// Stand-in for the maker's Jalrebex.Application.Document library, which is not part of this
// repository and cannot be had: the application document that the backend serves (settings,
// named entity lists and named relationship lists), with only the members the app reads.
using System.Collections.Generic;

namespace Jalrebex.Application.Document
{
    public class ApplicationDocumentDto
    {
        public Dictionary<string, string> AppSettings { get; set; } = new Dictionary<string, string>();
        public List<EntitiesNamedDto> Entities { get; set; } = new List<EntitiesNamedDto>();
        public List<EntityRelationshipNameDto> Relationships { get; set; } = new List<EntityRelationshipNameDto>();
    }

    public class EntitiesNamedDto
    {
        public string Name { get; set; }
        public List<DescribedEntityDto> Items { get; set; } = new List<DescribedEntityDto>();
    }

    public class DescribedEntityDto
    {
        public string Identity { get; set; }
        public string Description { get; set; }
    }

    public class EntityRelationshipNameDto
    {
        public string Name { get; set; }
        public List<EntityRelationshipDto> Items { get; set; } = new List<EntityRelationshipDto>();
    }

    public class EntityRelationshipDto
    {
        public string Identity { get; set; }
        public string LeftIdentity { get; set; }
        public string RightIdentity { get; set; }
    }
}
