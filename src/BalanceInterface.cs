using System;
using System.Collections.Generic;
using PelroVo;

/// <summary>
/// The balance in force: the built-in values of Balance, with the configuration's balance values over them.
/// </summary>
public static class BalanceInterface
{
	private static Balance current = new Balance();

	public static Balance GetCurrentBalance()
	{
		return current;
	}

	/// <summary>
	/// Makes a new balance from values (key to number or text) and puts it in force; a value missing or unreadable
	/// keeps the built-in one.
	/// </summary>
	public static void Load(Dictionary<string, object> values)
	{
		Balance balance = new Balance();
		BalanceHelper.Parse(balance, values, (FieldType[])Enum.GetValues(typeof(FieldType)));
		current = balance;
	}
}
