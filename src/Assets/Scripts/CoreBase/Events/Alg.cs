namespace EventSys
{
	// Easing of a key: linear, ease-in, ease-out, ease-in-out
	public enum Alg : int
	{
		Lin = 0,
		Linear = Lin,
		Inc,
		Dec,
		Bnc,
	}
}
