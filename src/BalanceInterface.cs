using System;
using System.Collections.Generic;
using PelroVo;
using TequilaUtils;

/// <summary>
/// The balance in force: the built-in values of Balance, with the configuration's balance values over them.
/// </summary>
public static class BalanceInterface
{
	private static Balance current = Create(new Dictionary<string, object>());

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
		current = Create(values);
	}

	private static Balance Create(Dictionary<string, object> values)
	{
		Balance balance = new Balance();
		BalanceHelper.Parse(balance, values, (FieldType[])Enum.GetValues(typeof(FieldType)));
		SetFunctions(balance);
		return balance;
	}

	/// <summary>
	/// Joins the balance's point lists into the functions that its lookups read: each facture's forge exchange (bars
	/// to value), the fusion cost, time and required cards of levels 1 onwards, and the speed-up cost through the
	/// costs of skipping a second, a minute, an hour, a day and a week.
	/// </summary>
	private static void SetFunctions(Balance balance)
	{
		balance.ForgeGoldExchange = new MathFunction(balance.ForgeGoldExchangeCount, balance.ForgeGoldExchangeValue);
		balance.ForgeSilverExchange = new MathFunction(balance.ForgeSilverExchangeCount, balance.ForgeSilverExchangeValue);
		balance.ForgeBronzeExchange = new MathFunction(balance.ForgeBronzeExchangeCount, balance.ForgeBronzeExchangeValue);
		balance.ForgePaperExchange = new MathFunction(balance.ForgePaperExchangeCount, balance.ForgePaperExchangeValue);
		balance.ForgeHeroExchange = new MathFunction(balance.ForgeHeroExchangeCount, balance.ForgeHeroExchangeValue);

		balance.FusionLevelToFusionCost = ByLevel(balance.FusionCost.ConvertAll(cost => (float)cost));
		balance.FusionLevelToFusionTime = ByLevel(balance.FusionTime);
		balance.FusionLevelToRequiredCards = ByLevel(balance.FusionRequiredCards.ConvertAll(cards => (float)cards));
		balance.FusionTimeToSpeedupCost = new MathFunction(new float[] { 1, 60, 3600, 86400, 604800 }, new float[] { balance.FusionSpeedupCostSecond,
			balance.FusionSpeedupCostMinute, balance.FusionSpeedupCostHour, balance.FusionSpeedupCostDay, balance.FusionSpeedupCostWeek });
	}

	/// <summary>The function of the fusion level whose value at level i + 1 is values[i].</summary>
	private static MathFunction ByLevel(List<float> values)
	{
		List<float> levels = new List<float>();
		for (int i = 0; i < values.Count; i++)
		{
			levels.Add(i + 1);
		}
		return new MathFunction(levels, values);
	}
}
