// Stand-in for the app store's billing service that sells the coin packs. It takes no payment:
// every purchase answers unpaid. Only a test's own call to AnswerPaid may change that.
using System;

public static class Billing
{
	static bool paid;

	public static void Purchase(string productId, Action<bool> done)
	{
		done(paid);
	}

	public static void AnswerPaid(bool value)
	{
		paid = value;
	}
}
