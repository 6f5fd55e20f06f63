using System;
using System.Collections;
using Vision.Common;
using Vision.Common.ActiveDirectory;

namespace Vision.Tiers.Presentation.Addresses
{
	/// <summary>
	/// The PTGAL class manages access to the Globally Addressable List which is an 
	/// address book for the company and which contains e-mail addresses for recipients 
	/// and senders.
	/// </summary>
	/// <remarks>
	/// The PTGAL class uses memory caching to speed resolution of LegacyExchangeDN-based
	/// sender/recipient references. This is static cache only and will not persist beyond
	/// application lifetimes.
	/// </remarks>
	internal class PTGAL
	{
		private PTGAL()
		{
		}

		#region GAL legacydn->SMTP mapping

		/// <summary>
		/// Internal cache which maps legacy Exchange DN entries to SMTP addresses. The
		/// cache entries expire every ten minutes.
		/// </summary>
		private static Hashtable List = new Hashtable();


		/// <summary>
		/// The date/time used to expire List cache periodically
		/// </summary>
		private static DateTime NextFlush = DateTime.Now.AddMinutes(10);


		/// <summary>
		/// Attempts to resolve a legacy Exchange DN-based address to an SMTP address.
		/// </summary>
		/// <param name="addr">The address to resolve, in Legacy Exchange DN format.</param>
		/// <returns>An empty string, or the resolved SMTP address</returns>
		/// <remarks>
		/// This method will attempt to resolve LegacyExchangeDN based references
		/// used in Exchange 6.5 and higher, by performing an LDAP query against
		/// the directory service. Results are cached in a static cache.
		/// </remarks> 
		internal static string ResolveSMTPFromLegacyAddress(string addr)
		{
			// Every lookup, including the directory query, runs under this one lock, so concurrent
			// callers queue behind a slow query.
			lock(List)
			{
				// flush the cache periodically
				if (DateTime.Now > NextFlush)
				{
					// The whole cache is dropped at once rather than per entry, so an entry may
					// live anywhere up to ten minutes.
					NextFlush = DateTime.Now.AddMinutes(10);
					List.Clear();
				}

				// force case-insenstive search
				string key = addr.ToLower().Trim();

				// define this as a cached outcome, even if the lookup later fails
				if (!List.ContainsKey(key))
				{
					try
					{
						// The empty string is stored before the query so a failing or missing user
						// is cached and not retried until the next flush.
						List[key] = "";

						ADUser user = ADUser.Initalize("legacyExchangeDN", key);
						if (user != null)
						{
							List[key] = user.Mail;
						}
					}
					catch {}
				}

				// this is the cached content
				return (List[key] is string ? List[key].ToString() : "");
			}
		}

		#endregion

	}
}
