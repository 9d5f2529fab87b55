/*
 * Keeps a per-user client identifier in user settings and replaces it when the stored value is
 * missing or fails its checksum. A new id is a fresh GUID string, a dash, then the decimal sum of
 * that string's character codes, and IsValidClientId recomputes the sum to check it.
 */
using System;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Utilities
{
	public static class ClientIdUtilities
	{
		private const string ClientIdKeyName = "UsageLog.ClientId";

		public static string ClientId
		{
			get
			{
				string clientId = RegistryUtilities.GetUserSettingsValue(ClientIdKeyName, String.Empty);
				// An empty value and a value whose checksum does not match are both replaced, and
				// the new id is written back, so later reads return the same id.
				if ((String.IsNullOrEmpty(clientId)) || (!IsValidClientId(clientId)))
				{
					clientId = GenerateClientId(Guid.NewGuid().ToString());
					RegistryUtilities.SetUserSettingsValue(ClientIdKeyName, clientId);
				}

				return clientId;
			}
		}

		private static string GenerateClientId(string data)
		{
            using (LogMethodInfoScope.Create())
			{
				string chkSum = CalculatePseudoCheckSum(data);
				string id = String.Format("{0}-{1}", data, chkSum);
				return id;
			}
		}

		private static string CalculatePseudoCheckSum(string data)
		{
            using (LogMethodInfoScope.Create())
			{
				int i;
				int checkSum = 0;
				for (i = 0; i < data.Length; i++)
				{
					// Plain sum of UTF-16 code units; for example "ab" gives 97 + 98 = 195, so the
					// id would be "ab-195".
					checkSum += (int)data[i];
				}
				return checkSum.ToString();
			}
		}

		public static bool IsValidClientId(string clientId)
		{
            using (LogMethodInfoScope.Create())
			{
				bool result = false;

				try
				{
					if (!String.IsNullOrEmpty(clientId))
					{
						// The split is at the last dash, so the dashes inside the GUID stay in the
						// data part. With no dash at all, lastPos is -1 and Substring throws,
						// which the empty catch turns into false.
						int lastPos = clientId.LastIndexOf('-');
						string data = clientId.Substring(0, lastPos);
						string chkSum = clientId.Substring(lastPos + 1);

						result = (CalculatePseudoCheckSum(data) == chkSum);
					}
				}
				catch
				{
				}

				return result;
			}
		}
	}
}
