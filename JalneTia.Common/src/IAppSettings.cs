/*
 * Supplies the server address as a System.Uri.
 */
using System;

namespace JalneTia
{
	public interface IAppSettings
	{
		Uri GetServerUri();
	}
}
