using System;

namespace JalneTia
{
	/// <summary>
	/// GUID used to identify enum values
	/// </summary>
	public class EnumGuid : Attribute
	{
		public Guid Guid;
		public EnumGuid(string guid)
		{
			// The string must be in a format the Guid constructor accepts, or construction throws
			// when the attribute is read.
			Guid = new Guid(guid);
		}
	}
}
