using UnityEngine;

/// <summary>
/// The tavern's tab of the player's followers (VassalsMenu): on loading it asks the server for them
/// (VassalsInterface.SynchronizeVassalsList) and shows a row a follower, one under the other: its nick, the filled part
/// of its bar, and the gold and diamonds that it gives; the followers shown count as seen. Its claim button claims the
/// gold and diamonds of them all (VassalsInterface.ClaimAllVassals), after which the rows show the list again.
/// </summary>
public class VassalsTab : TavernSubmenuTab
{
	/// <summary>A row: children Nick, Progress, Gold and Diamonds, each with a TextMeshWrapper.</summary>
	public GameObject RowPrefab;
	public Transform Rows;
	public float RowHeight = 0.6f;
	public MenuElement ClaimButton;

	public override string GetName()
	{
		return LanguageManager.Instance.Text[Sheet.Interface, 662];
	}

	public override void AfterTranslation()
	{
		ClaimButton.GetComponentInChildren<TextMeshWrapper>().Text = LanguageManager.Instance.Text[Sheet.Interface, 823];
	}

	public override void OnLoad()
	{
		AfterTranslation();
		VassalsInterface.SynchronizeVassalsList(forceSynchronization: true, onFinish: ShowVassals);
	}

	public override void SwitchTo()
	{
		VassalsInterface.SynchronizeVassalsList(onFinish: ShowVassals);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (element == ClaimButton && evt.Type == MenuEventType.Special && evt.SpecialValue == Button.SPECIAL_EVENT_CLICK)
		{
			VassalsInterface.ClaimAllVassals(ShowVassals);
		}
	}

	private void ShowVassals()
	{
		foreach (Transform row in Rows)
		{
			Destroy(row.gameObject);
		}
		int index = 0;
		foreach (VassalData vassal in VassalsInterface.GetAllVassals())
		{
			GameObject row = (GameObject)Instantiate(RowPrefab);
			row.transform.parent = Rows;
			row.transform.localPosition = new Vector3(0f, -RowHeight * index++, 0f);
			SetText(row, "Nick", vassal.Nick);
			SetText(row, "Progress", (int)(100f * vassal.GetClaimProgress()) + "%");
			SetText(row, "Gold", vassal.GetGoldToClaim().ToString());
			SetText(row, "Diamonds", vassal.GetDiamondsToClaim().ToString());
		}
		ClaimButton.gameObject.SetActive(VassalsInterface.HasAnythingToClaim());
		VassalsInterface.SetAllVassalsSeen();
	}

	private static void SetText(GameObject row, string part, string text)
	{
		row.transform.Find(part).GetComponent<TextMeshWrapper>().Text = text;
	}
}
