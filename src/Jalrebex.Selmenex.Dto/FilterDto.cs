/*
 * Holds filter criteria as lists of division ids, status ids and extra key/value pairs, plus one
 * Action flag.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class FilterDto
    {
        /// <summary>
        /// Each list field starts as an empty list, so a new FilterDto can be enumerated or added
        /// to without a null check. Only assigning null through the setter makes the property null.
        /// </summary>
        private List<int> _divisions = new List<int>();
        public List<int> Divisions 
        {
            get
            {
                return _divisions;
            }
            set
            {
                _divisions = value;
            }
        }

        private List<int> _status = new List<int>();
        public List<int> Status 
        {
            get 
            { 
                return _status; 
            }
            set 
            { 
                _status = value; 
            }
        }

        /// <summary>
        /// Each entry pairs one key with several string values, which allows criteria beyond
        /// divisions and status.
        /// </summary>
        private List<KeyPairDto> _extra = new List<KeyPairDto>();
        public List<KeyPairDto> Extra
        {
            get
            {
                return _extra;
            }
            set
            {
                _extra = value;
            }
        }

        public bool Action { get; set; }
    }
}
