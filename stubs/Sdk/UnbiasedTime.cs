// Stand-in for the UnbiasedTime plugin: gives the machine's clock.
using System;

public class UnbiasedTime
{
	public static UnbiasedTime Instance { get; } = new UnbiasedTime();

	public DateTime Now()
	{
		return DateTime.Now;
	}
}
