// Stand-in for the GCM push plug-in: the registration id is made up from this machine's name, so
// it is never null and stays the same between runs.
using System;
using System.Security.Cryptography;
using System.Text;

public static class GCM
{
	public static string GetRegistrationId()
	{
		return "local-" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).Substring(0, 32).ToLowerInvariant();
	}
}
