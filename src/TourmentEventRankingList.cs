/*
 * Builds the scrollable event ranking table. Each user becomes a ranking row followed by a line
 * entry, both drawn from two pools created on first use. SetContent runs the whole sequence in
 * order. It gets the table data, populates the table, places the top and bottom lines and the
 * depth masks, sets the scroll bar, and finally aligns the header labels to the row columns.
 * GetTableData compares each user's position with the positions stored at the previous view to
 * mark them up, down or stable. It can store the current positions for the next view under a
 * per-event, per-user key.
 */
using System.Collections.Generic;
using UnityEngine;

public class TourmentEventRankingList : UserList
{
	/// <summary>
	/// World distance the headers are raised above their placed spot, 2.3% of the menu camera's
	/// width.
	/// </summary>
	private float DistanceHeaderToLine
	{
		get
		{
			return 0.023f * PositionHelper.GetSize(this.MenuCamera).x;
		}
	}

	public void Awake()
	{
		base.Awake();
		// Both depth masks are put at render queue 3000, the start of Unity's transparent queue
		// range.
		this.TopDepthMask.GetComponent<Renderer>().material.renderQueue = 3000;
		this.BottomDepthMask.GetComponent<Renderer>().material.renderQueue = 3000;
		// The line renderers stay disabled here, so the top and bottom lines are only placed and
		// sized, not drawn.
		this.TopLine.GetComponent<Renderer>().enabled = false;
		this.BottomLine.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// savePosition decides whether this view's positions replace the stored ones, and specialEvent
	/// picks the row and header layout.
	/// </summary>
	public void SetContent(List<TourmentEventUser> allUsers, bool savePosition, bool specialEvent)
	{
		// Pools are built lazily once, so repeated SetContent calls reuse the same row objects.
		if (!this.werePoolsCreated)
		{
			this.CreatePools();
		}
		List<DynamicTableElementData> newElements;
		List<float> newHeights;
		this.GetTableData(allUsers, out newElements, out newHeights, savePosition, specialEvent);
		this.PopulateTableWithElements(newElements, newHeights, 0f, 0f);
		this.ResizeAndEmplaceBottomLine();
		this.ResizeAndEmplaceTopLine();
		// The depth masks are sized to 1.2 times the camera's visible height.
		this.ResizeAndEmplaceDepthMasks(1.2f * PositionHelper.GetSize(this.MenuCamera).y);
		// The scroll bar's start and end are set in from 0 and 1 by one line-pool element's height
		// over the visible part's height.
		this.SetScrollBarY(this.ScrollBar, base.GetHeightForPooledElement(this.linesPool) / this.VisiblePartHeight, 1f - base.GetHeightForPooledElement(this.linesPool) / this.VisiblePartHeight, 0.9f, 0.006f * PositionHelper.GetSize(this.MenuCamera).x);
		this.EmplaceTableHeaders(specialEvent);
		// These nudges come after ResizeAndEmplaceDepthMasks and move the top mask down and the
		// bottom mask up by 0.02.
		Transform transform = this.TopDepthMask.transform;
		transform.position += new Vector3(0f, -0.02f, 0f);
		Transform transform2 = this.BottomDepthMask.transform;
		transform2.position += new Vector3(0f, 0.02f, 0f);
	}

	/// <summary>
	/// Hands out a row from the same pool the table uses.
	/// </summary>
	public TourmentEventRankingElement CreateElement()
	{
		return this.usersBarsPool.Pop() as TourmentEventRankingElement;
	}

	private void CreatePools()
	{
		this.usersBarsPool = new UserList.UserElementPool(this.UserElementPrefab, this.CreatedObjectRoot, base.name + "users", this);
		// Line entries come from a separate pool built with the factor 0.5.
		this.linesPool = new UserList.TableSizedPrefabPool(this.LinePrefab, this.CreatedObjectRoot, this, 0.5f);
		this.werePoolsCreated = true;
	}

	/// <summary>
	/// Builds a flat list that alternates a user row and a line entry, with a matching heights
	/// list. Loading always happens before saving, so statuses compare against the previous view,
	/// never the one being built.
	/// </summary>
	private void GetTableData(List<TourmentEventUser> allUsers, out List<DynamicTableElementData> elements, out List<float> heights, bool savePosition, bool specialEvent)
	{
		Dictionary<string, int> dictionary = this.LoadStatus();
		// Collects this view's UUID-to-position pairs, which are only stored when savePosition is
		// true.
		Dictionary<string, int> dictionary2 = new Dictionary<string, int>();
		float heightForPooledElement = base.GetHeightForPooledElement(this.usersBarsPool);
		float y = 0f;
		elements = new List<DynamicTableElementData>();
		heights = new List<float>();
		for (int i = 0; i < allUsers.Count; i++)
		{
			TourmentEventRankingElementData tourmentEventRankingElementData = new TourmentEventRankingElementData();
			tourmentEventRankingElementData.SpecialMode = specialEvent;
			tourmentEventRankingElementData.TourmentData = allUsers[i];
			tourmentEventRankingElementData.Data = allUsers[i].Data;
			tourmentEventRankingElementData.Pool = this.usersBarsPool;
			tourmentEventRankingElementData.PositionZ = -0.008f;
			// For a UUID that appears more than once, only its first position is kept for saving.
			if (!dictionary2.ContainsKey(tourmentEventRankingElementData.Data.UUID))
			{
				dictionary2.Add(tourmentEventRankingElementData.Data.UUID, tourmentEventRankingElementData.TourmentData.Position);
			}
			// A user with no stored position counts as stable. A smaller number is a better rank.
			// Stored 5 and now 3 gives Up, and stored 2 and now 4 gives Down.
			if (!dictionary.ContainsKey(tourmentEventRankingElementData.Data.UUID) || dictionary[tourmentEventRankingElementData.Data.UUID] == tourmentEventRankingElementData.TourmentData.Position)
			{
				tourmentEventRankingElementData.Status = TourmentEventRankingElementData.PositionStatus.Stable;
			}
			else if (dictionary[tourmentEventRankingElementData.Data.UUID] > tourmentEventRankingElementData.TourmentData.Position)
			{
				tourmentEventRankingElementData.Status = TourmentEventRankingElementData.PositionStatus.Up;
			}
			else
			{
				tourmentEventRankingElementData.Status = TourmentEventRankingElementData.PositionStatus.Down;
			}
			elements.Add(tourmentEventRankingElementData);
			heights.Add(heightForPooledElement);
			// Each user row is followed by a line entry using the ui_button_line sprite.
			ToolkitDynamicTableElementData toolkitDynamicTableElementData = new ToolkitDynamicTableElementData();
			toolkitDynamicTableElementData.Pool = this.linesPool;
			toolkitDynamicTableElementData.SpriteName = "ui_button_line";
			elements.Add(toolkitDynamicTableElementData);
			// y is never changed, so every line entry is given height 0.
			heights.Add(y);
		}
		if (savePosition)
		{
			this.SaveStatus(dictionary2);
		}
	}

	private void ResizeAndEmplaceTopLine()
	{
		this.TopLine.transform.position = base.transform.position - new Vector3(0f, 0f, 0.3f);
		PositionHelper.AdjustSizePerserveAspect(this.TopLine.gameObject, new PositionHelper.GetSizeDelegate(PositionHelper.GetSize), base.gameObject, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), Axis.X, 1f, new PositionHelper.ResizeDelegate(PositionHelper.Resize), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustElement(this.TopLine.gameObject, PositionHelper.Top, new PositionHelper.GetSizeDelegate(PositionHelper.GetSize), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), base.gameObject, PositionHelper.Top, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
	}

	/// <summary>
	/// Header indices follow the row's columns. Index 0 is position and 1 is name. Indices 2, 3 and
	/// 4 are wins, separator and ratio. Index 5 is the games column, and index 6 sits at the
	/// statistics column. Special mode hides 2 to 4 and shows 6, matching the texts DoInitialize
	/// hides, and relabels header 5 from the language sheet.
	/// </summary>
	private void EmplaceTableHeaders(bool specialEvent)
	{
		if (specialEvent)
		{
			this.TableHeaders[2].gameObject.SetActive(false);
			this.TableHeaders[3].gameObject.SetActive(false);
			this.TableHeaders[4].gameObject.SetActive(false);
			this.TableHeaders[6].gameObject.SetActive(true);
			this.TableHeaders[5].text = LanguageManager.Instance.Text[Sheet.Events, 59];
		}
		else
		{
			this.TableHeaders[2].gameObject.SetActive(true);
			this.TableHeaders[3].gameObject.SetActive(true);
			this.TableHeaders[4].gameObject.SetActive(true);
			this.TableHeaders[6].gameObject.SetActive(false);
			this.TableHeaders[5].text = LanguageManager.Instance.Text[Sheet.Interface, 694];
		}
		PositionHelper.AdjustElement(this.TableHeaders[0].gameObject, PositionHelper.Center, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), base.gameObject, new Vector3(TourmentEventRankingElement.PositionColumnPosition, 1f, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustElement(this.TableHeaders[1].gameObject, PositionHelper.Left, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), base.gameObject, new Vector3(TourmentEventRankingElement.NameColumnPosition, 1f, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustElement(this.TableHeaders[3].gameObject, PositionHelper.Center, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), base.gameObject, new Vector3(TourmentEventRankingElement.SeparatorColumnPosition, 1f, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		// Headers 2 and 4 are offset from the separator header by the same world distance the rows
		// use, so they line up with WinsCountText and WinRatioText.
		this.TableHeaders[2].transform.position = this.TableHeaders[3].transform.position + TourmentEventRankingElement.SeparatorToTextDistance * Vector3.left;
		this.TableHeaders[4].transform.position = this.TableHeaders[3].transform.position + TourmentEventRankingElement.SeparatorToTextDistance * Vector3.right;
		PositionHelper.AdjustElement(this.TableHeaders[5].gameObject, PositionHelper.Center, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), base.gameObject, new Vector3(TourmentEventRankingElement.GamesCountColumnPosition, 1f, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustElement(this.TableHeaders[6].gameObject, PositionHelper.Center, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), base.gameObject, new Vector3(TourmentEventRankingElement.StatsisticsCountColumnPosition, 1f, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		for (int i = 0; i < this.TableHeaders.Length; i++)
		{
			// Header text size is interpolated from 1.95 at ar3_4 to 1.8 at ar9_16. Every header
			// is then raised by DistanceHeaderToLine, including the ones hidden in this mode.
			this.TableHeaders[i].GetComponent<TextMeshWrapper>().ScreenCharacterSize = ConvertHelper.LerpBetween(1.95f, 1.8f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
			Transform transform = this.TableHeaders[i].transform;
			transform.position += this.DistanceHeaderToLine * Vector3.up;
		}
		Transform parent = this.TableHeaders[0].transform.parent;
		// The headers' parent is pushed to local Z -1.2, in front of the rows.
		parent.localPosition = VectorExtender.getWithZ(parent.localPosition, -1.2f);
	}

	/// <summary>
	/// Encodes the UUIDs and the positions as two separate arrays, then wraps both into one
	/// two-element string array. Dictionary Keys and Values enumerate in the same order, so index i
	/// of each array belongs to the same user.
	/// </summary>
	private void SaveStatus(Dictionary<string, int> uuidToPosition)
	{
		string value = StringEncoder.EncodeStringArray(new List<string>(uuidToPosition.Keys).ToArray());
		string value2 = StringEncoder.EncodeIntArray(new List<int>(uuidToPosition.Values).ToArray());
		string value3 = StringEncoder.EncodeStringArray(new string[]
		{
			value,
			value2
		});
		// The key ends with the shown event's ID, so each event keeps its own stored positions,
		// for example "temp_event_ranking12" for ID 12.
		UserPlayerPrefs.SetUserString("temp_event_ranking" + EventHelper.GetEventToShow().ID.ToString(), value3);
		UserPlayerPrefs.Save();
	}

	/// <summary>
	/// Returns an empty dictionary when nothing was stored for the shown event, which makes every
	/// user stable.
	/// </summary>
	private Dictionary<string, int> LoadStatus()
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		if (!UserPlayerPrefs.HasUserKey("temp_event_ranking" + EventHelper.GetEventToShow().ID.ToString()))
		{
			return dictionary;
		}
		string userString = UserPlayerPrefs.GetUserString("temp_event_ranking" + EventHelper.GetEventToShow().ID.ToString());
		string[] array = StringEncoder.DecodeStringArray(userString);
		// Element 0 holds the UUIDs and element 1 the positions, the order SaveStatus wrote them
		// in. The loop pairs them by index for the length of the UUID array.
		string[] array2 = StringEncoder.DecodeStringArray(array[0]);
		int[] array3 = StringEncoder.DecodeIntArray(array[1]);
		for (int i = 0; i < array2.Length; i++)
		{
			DictionaryExtender.SetValue<string, int>(dictionary, array2[i], array3[i]);
		}
		return dictionary;
	}

	private bool werePoolsCreated;

	private AbstractPool<DynamicTableElement> usersBarsPool;

	private AbstractPool<DynamicTableElement> linesPool;

	public GameObject UserElementPrefab;

	public GameObject LinePrefab;

	public GameObject TopLine;
}
