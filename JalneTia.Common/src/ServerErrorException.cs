/*
 * Exception with no message or data of its own, so callers identify a server error by its type
 * alone.
 */
using System;

namespace JalneTia
{
	public class ServerErrorException : Exception
	{
		public ServerErrorException()
			: base()
		{
		}
	}
}
