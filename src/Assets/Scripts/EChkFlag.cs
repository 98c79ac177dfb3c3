/*
 * Single-bit flag values, combinable by OR: Levelup | Evolution is 5.
 */
using UnityEngine;

public static class EChkFlag
{
	public static int None = 0;
	public static int Levelup = 1;
	public static int Upgrade = 2;
	public static int Evolution = 4;
	public static int Overlimit = 8;
}
