namespace EvnoFen
{
	public enum DataLayerResultType
	{
		Success,
		AuthenticationFailure,
		ServiceFailure,
		UnknownFailure,
		// The name frmEventStatus reads for the value DataLayer writes as Success.
		OK = Success
	}
}
