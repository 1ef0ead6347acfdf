/*
 * Profile carries one account's details and connection settings, and its members are marked for
 * data-contract serialization. Clone copies its values onto an instance the caller supplies.
 * AreEqual compares two profiles by their connection fields only.
 */
using Jalrebex.Selmenex.Domain.Structures;
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Domain.Structures
{
	/// <summary>
	/// Under DataContract, only members marked DataMember are serialized, so a new property needs
	/// that attribute to be saved.
	/// </summary>
	[DataContract]
	public class Profile : IProfile
	{
		#region Constructors

		public Profile()
		{
		}
		#endregion

		[DataMember]
		public string LastSync { get; set; }
		[DataMember]
		public string ContactNumber { get; set; }
		[DataMember]
		public string Company { get; set; }
		[DataMember]
		public string LastName { get; set; }
		[DataMember] 
		public string FirstName { get; set; }
		[DataMember] 
		public bool Verified { get; set; }
		[DataMember] 
		public bool Valid { get; set; }
		[DataMember]
		public string Service { get; set; }
		[DataMember] 
		public string Token { get; set; }
		[DataMember] 
		public string DocumentsConfigName { get; set; }
		[DataMember]
		public string Server { get; set; }
		[DataMember]
		public string Domain { get; set; }
		[DataMember]
		public string Password { get; set; }
		[DataMember]
		public string UserName { get; set; }
		[DataMember]
		public string UPN { get; set; }
		[DataMember] 
		public int Id { get; set; }
		[DataMember] 
		public string EmailAddress { get; set; }
		[DataMember] 
		public string AsUser { get; set; }

		/// <summary>
		/// Overwrites all eighteen properties of target and returns that same object, so target
		/// must be non-null. Strings are immutable, so sharing them is harmless.
		/// </summary>
		public Profile Clone(Profile target)
		{
			target.Id = Id;
			target.AsUser = AsUser;
			target.Domain = Domain;
			target.LastSync = LastSync;
			target.Password = Password;
			target.Service = Service;
			target.Server = Server;
			target.UserName = UserName;
			target.Valid = Valid;
			target.FirstName = FirstName;
			target.LastName = LastName;
			target.Company = Company;
			target.ContactNumber = ContactNumber;
			target.EmailAddress = EmailAddress;
			target.Token = Token;
			target.Verified = Verified;
			target.DocumentsConfigName = DocumentsConfigName;
			target.UPN = UPN;
			return target;
		}

		/// <summary>
		/// Checks only Domain, Password, Service, Server and UserName, using ordinal string
		/// equality, where two null values count as equal. Profiles that differ in Id, Token or
		/// names still compare equal. A null argument throws NullReferenceException.
		/// </summary>
		public static bool AreEqual(Profile source, Profile other)
		{
			if (source.Domain != other.Domain)
				return false;
			if (source.Password != other.Password)
				return false;
			if (source.Service != other.Service)
				return false;
			if (source.Server != other.Server)
				return false;
			if (source.UserName != other.UserName)
				return false;
			return true;
		}
	}
}
