/*
 * Collects localized hint lines from the Others sheet into one list per TipsType and returns a
 * random entry. ReloadAllTips reads from LanguageManager.Instance at construction. It reads again
 * whenever no manager has been captured. While the longest-tips flag is set, every GetRandomTip
 * call reloads and cuts each list down to its single longest line.
 */
using System;
using System.Collections.Generic;

public class TipsManager
{
	public enum TipsType
	{
		G,
	};
	
	private LanguageManager			manager;
	private Dictionary<string, List<string>>	tips;
	
	public TipsManager(LanguageManager man)
	{	
		ReloadAllTips();
	}
	
	public string GetRandomTip()
	{
		if (manager == null || ObnerixGarbage.isLoadingShowingLongestTips)
		{
			ReloadAllTips();
		}
		
		if (tips == null)
		{
			return string.Empty+"";
		}
		
		Random gen = new Random();
	
		TipsType type = (TipsType)gen.Next(0, Enum.GetValues(typeof(TipsType)).Length);
		int tipsCount = tips[type.ToString()].Count;
		
		if (tips.ContainsKey(type.ToString()) && tips[type.ToString()].Count > 0)
		{
			return tips[type.ToString()][ gen.Next(0, tipsCount) ];
		}	
		
		return "Te same żywioły remisują ze sobą.";		
	}
	
	public string GetSpecifiedTip(TipsType type)
	{
		if (manager == null)
		{
			ReloadAllTips();
		}
		
		if (tips == null)
		{
			return string.Empty+"";
		}
		
		Random gen = new Random();
			
		int tipsCount = tips[type.ToString()].Count;		
		if (tipsCount == 0)
		{
			return "Te same żywioły remisują ze sobą.";
		}
		return tips[type.ToString()][ gen.Next(0, tipsCount) ];
	}
	
	public void ReloadAllTips()
	{
		if (LanguageManager.Instance == null)
		{
			return;
		}		
		
		manager = LanguageManager.Instance;
		
		tips = new Dictionary<string, List<string>>();
		
		foreach (object o in Enum.GetValues(typeof(TipsType)))
		{
			tips.Add(o.ToString(), new List<string>() );
		}
		
		for (int i = 0; i < manager.GetTextCount(Sheet.Others); i++)
		{
			// Lines of 7 characters or fewer are skipped, so the substrings below stay in range.
			if (manager.Text[Sheet.Others, i].Length <= 7) continue;
			
			string key = manager.Text[Sheet.Others, i].Substring(0, 3);
			
			if (key == "[T]")
			{
				// A tip line has the form "[T] G text". Character 4 picks the TipsType list and
				// the text from index 6 on is stored. A letter with no matching list makes the
				// dictionary indexer throw.
				tips[ manager.Text[Sheet.Others, i].Substring(4, 1) ].Add(manager.Text[Sheet.Others, i].Substring(6));
			}
		}
		
		if (ObnerixGarbage.isLoadingShowingLongestTips)
		{
			LeaveOnlyLongestTip();
		}
	}
	
	private void LeaveOnlyLongestTip()
	{
		if (tips != null && tips.Count > 0)
		{
			foreach (string key in tips.Keys)
			{
				List<string> il = tips[key];
				
				string longestTipStr = string.Empty;
				
				foreach (string str in il)
				{
					if (str.Length > longestTipStr.Length)
					{
						longestTipStr = str;
					}
				}
				
				il.Clear();
				il.Add(longestTipStr);
			}
		}		
	}
}
