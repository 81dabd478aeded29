/*
 * The outcome of a data layer call; callers read data only on Success.
 */
namespace EvnoFen
{
	public enum DataLayerResultType
	{
		Success,
		AuthenticationFailure,
		ServiceFailure,
		UnknownFailure
	}
}
