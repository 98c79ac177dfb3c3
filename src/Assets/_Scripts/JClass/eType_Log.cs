namespace JClass
{
	// Activity code of a log record, sent as a byte; the values are the server's.
	public enum ELogActive
	{
	}
}
