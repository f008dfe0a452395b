/*
 * String-keyed object dictionary that also carries a settable object provider.
 */
namespace MELVILIA.Config
{
	using System.Collections.Generic;

	public interface IDMFEnvironment : IDictionary<string, object>
	{
		IObjectProvider Provider { get; set; }
	}
}
