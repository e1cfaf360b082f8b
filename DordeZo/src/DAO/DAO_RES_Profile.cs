/*
 * Models a profile reply whose payload sits under result, not data as in the other wrappers, and
 * holds contractor and dealer fields plus a list of role code and description pairs.
 */
using System.Collections.Generic;

namespace DordeZo.DAO
{
	public class RoleDAO_RES_Profile
	{
		public string rolecode { get; set; }
		public string roledescription { get; set; }
	}

	public class ResultDAO_RES_Profile
	{
		public List<RoleDAO_RES_Profile> roles { get; set; }
		public string contractorId { get; set; }
		/// <summary>
		/// A single string held alongside the structured roles list; the two are separate fields
		/// and are not derived from each other here.
		/// </summary>
		public string contractorRoles { get; set; }
		public string dealerName2 { get; set; }
		public string contractorTier { get; set; }
		public string contractorContact { get; set; }
		public string contractorBp { get; set; }
		public string contractorName1 { get; set; }
		public string contractorName2 { get; set; }
		public string dealerBp { get; set; }
		public string dealerName1 { get; set; }
		public string contractorStatus { get; set; }
	}

	public class DAO_RES_Profile
	{
		public string status { get; set; }
		public string message { get; set; }
		public ResultDAO_RES_Profile result { get; set; }
	}
}
