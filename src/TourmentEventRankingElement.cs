/*
 * Lays out and fills one row of the event ranking table from a TourmentEventRankingElementData,
 * then places its parts at fixed fractions of the row width. The static column positions are
 * shared with TourmentEventRankingList, which aligns its header labels to the same columns. The
 * avatar is built once in LateAwake, and DoInitialize runs each time a pooled row is filled. Each
 * row is shown in one of two layouts. Normal mode shows wins, a separator and win ratio. Special
 * mode shows a statistics line and ranking points stacked in one column.
 */
using UnityEngine;

public class TourmentEventRankingElement : UserElement
{
	/// <summary>
	/// Column positions are fractions of the row's width, passed as the relative anchor to
	/// PositionHelper.AdjustElement; 0.13 puts the position number's centre at 13% of the row.
	/// </summary>
	public static float PositionColumnPosition
	{
		get
		{
			return 0.13f;
		}
	}

	/// <summary>
	/// Left edge of the name column: 0.325 on an iPhone, otherwise 0.317. The iPad-aspect check
	/// runs first, so an iPad aspect always gets 0.317.
	/// </summary>
	public static float NameColumnPosition
	{
		get
		{
			if (CardDynamicAssets.IsIpadAspect())
			{
				return 0.317f;
			}
			if (CardDynamicAssets.IsThisIPhone())
			{
				return 0.325f;
			}
			return 0.317f;
		}
	}

	public static float SeparatorColumnPosition
	{
		get
		{
			return 0.677f;
		}
	}

	/// <summary>
	/// Unlike the other columns this is a world-space distance, a fraction of the menu camera's
	/// visible width, because it is added directly to the separator's transform position.
	/// </summary>
	public static float SeparatorToTextDistance
	{
		get
		{
			return ConvertHelper.LerpBetween(0.016f, 0.017f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x;
		}
	}

	/// <summary>
	/// Chosen by ConvertHelper.LerpBetween between 0.81 at ar3_4 and 0.79 at ar9_16, so narrower
	/// screens pull the arrow column left.
	/// </summary>
	public static float StatusColumnPosition
	{
		get
		{
			return ConvertHelper.LerpBetween(0.81f, 0.79f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		}
	}

	public static float GamesCountColumnPosition
	{
		get
		{
			return ConvertHelper.LerpBetween(0.89f, 0.86f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		}
	}

	/// <summary>
	/// Shares X 0.677 with the separator column, which works because special mode hides the
	/// separator, wins and ratio texts that would overlap it.
	/// </summary>
	public static float StatsisticsCountColumnPosition
	{
		get
		{
			return 0.677f;
		}
	}

	public float AvatarColumnPosition
	{
		get
		{
			return 0.24f;
		}
	}

	/// <summary>
	/// Every text except the separator is drawn larger when IsPlayerElement is set, for example
	/// 2.68 instead of 2.4 for the name.
	/// </summary>
	private float CharSizeNameText
	{
		get
		{
			return (!this.IsPlayerElement) ? 2.4f : 2.68f;
		}
	}

	private float CharSizeWins
	{
		get
		{
			return (!this.IsPlayerElement) ? 2.4f : 2.68f;
		}
	}

	private float CharSizeWinRatio
	{
		get
		{
			return (!this.IsPlayerElement) ? 2.3f : 2.58f;
		}
	}

	private float CharSizePositionText
	{
		get
		{
			return (!this.IsPlayerElement) ? 2.4f : 2.68f;
		}
	}

	private float CharSizeGamesCount
	{
		get
		{
			return (!this.IsPlayerElement) ? 2.4f : 2.68f;
		}
	}

	private float CharSizeStatistics
	{
		get
		{
			return (!this.IsPlayerElement) ? 2.4f : 2.68f;
		}
	}

	private float CharSizeRankingPoints
	{
		get
		{
			return (!this.IsPlayerElement) ? 2.4f : 2.68f;
		}
	}

	private float CharSizeSeparator
	{
		get
		{
			return 2.2f;
		}
	}

	/// <summary>
	/// Target avatar height as a fraction of the row's height on Y, used once in CreateAvatar.
	/// </summary>
	private float AvatarSize
	{
		get
		{
			return ConvertHelper.LerpBetween(1.1f, 1f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		}
	}

	/// <summary>
	/// Fills a row from pooled data, so it must reset anything a previous use could have changed.
	/// All five mode-dependent texts are switched back on first, because a row reused from the
	/// other mode may still have some of them hidden.
	/// </summary>
	protected override void DoInitialize(DynamicTableElementData data)
	{
		this.StatisticsText.gameObject.SetActive(true);
		this.RankingPointsText.gameObject.SetActive(true);
		this.WinsCountText.gameObject.SetActive(true);
		this.WinRatioText.gameObject.SetActive(true);
		this.SeperatorText.gameObject.SetActive(true);
		// Any other data type gives null here and fails on the next line.
		TourmentEventRankingElementData tourmentEventRankingElementData = data as TourmentEventRankingElementData;
		this.NameText.Text = tourmentEventRankingElementData.Data.Nick;
		this.PositionText.Text = tourmentEventRankingElementData.TourmentData.Position.ToString();
		this.Avatar.SetUser(tourmentEventRankingElementData.Data);
		if (tourmentEventRankingElementData.SpecialMode)
		{
			// In special mode the games column shows participation points instead of the match
			// count.
			this.GamesCountText.Text = tourmentEventRankingElementData.TourmentData.ParticipationPoints.ToString();
			this.RankingPointsText.Text = tourmentEventRankingElementData.TourmentData.RankigPoints.ToString();
			// Example: Win 7, Matches 10, Ratio 70 gives "7/10|70%".
			this.StatisticsText.Text = tourmentEventRankingElementData.TourmentData.Win.ToString() + "/" + tourmentEventRankingElementData.TourmentData.Matches.ToString() + "|" + tourmentEventRankingElementData.TourmentData.Ratio.ToString() + "%";
		}
		else
		{
			this.GamesCountText.Text = TextHelper.ValueTo3GroupedString(tourmentEventRankingElementData.TourmentData.Matches);
			this.WinsCountText.Text = TextHelper.ValueTo3GroupedString(tourmentEventRankingElementData.TourmentData.Win);
			this.WinRatioText.Text = tourmentEventRankingElementData.TourmentData.Ratio + "%";
		}
		this.GamesCountText.DefinedColor = TextMeshWrapper.ColorTable.Brown;
		// A status outside these three cases leaves spriteId as the row's previous use set it.
		switch (tourmentEventRankingElementData.Status)
		{
		case TourmentEventRankingElementData.PositionStatus.Down:
			this.Status.spriteId = this.Status.GetSpriteIdByName("ui_ranking_down");
			break;
		case TourmentEventRankingElementData.PositionStatus.Up:
			this.Status.spriteId = this.Status.GetSpriteIdByName("ui_ranking_up");
			break;
		case TourmentEventRankingElementData.PositionStatus.Stable:
			this.Status.spriteId = this.Status.GetSpriteIdByName("ui_ranking_steady");
			break;
		}
		// Every part is positioned before the mode's unused texts are hidden below, so hidden
		// parts still get their layout.
		this.EmplaceElementParts();
		if (tourmentEventRankingElementData.SpecialMode)
		{
			this.WinsCountText.gameObject.SetActive(false);
			this.WinRatioText.gameObject.SetActive(false);
			this.SeperatorText.gameObject.SetActive(false);
		}
		else
		{
			this.StatisticsText.gameObject.SetActive(false);
			this.RankingPointsText.gameObject.SetActive(false);
		}
	}

	public override void LateAwake()
	{
		this.CreateAvatar();
	}

	public override void SetTextSize()
	{
		this.PositionText.ScreenCharacterSize = this.CharSizePositionText;
		this.NameText.ScreenCharacterSize = this.CharSizeNameText;
		this.WinsCountText.ScreenCharacterSize = this.CharSizeWins;
		this.SeperatorText.ScreenCharacterSize = this.CharSizeSeparator;
		this.WinRatioText.ScreenCharacterSize = this.CharSizeWinRatio;
		this.GamesCountText.ScreenCharacterSize = this.CharSizeGamesCount;
		this.StatisticsText.ScreenCharacterSize = this.CharSizeStatistics;
		this.RankingPointsText.ScreenCharacterSize = this.CharSizeRankingPoints;
	}

	public override void EmplaceElementParts()
	{
		// Only X is adjusted for single-line texts; their Y stays wherever the prefab placed it.
		PositionHelper.AdjustElement(this.PositionText.gameObject, PositionHelper.Center, base.gameObject, new Vector3(TourmentEventRankingElement.PositionColumnPosition, 1f, 0f), new Axis[]
		{
			Axis.X
		});
		PositionHelper.AdjustElement(this.Avatar.gameObject, PositionHelper.Center, base.gameObject, new Vector3(this.AvatarColumnPosition, 0.55f, 0f), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustElement(this.NameText.gameObject, PositionHelper.Left, base.gameObject, new Vector3(TourmentEventRankingElement.NameColumnPosition, 1f, 0f), new Axis[]
		{
			Axis.X
		});
		// Cuts the nick to a width of the camera's width times 0.315 to 0.33, depending on aspect,
		// so it cannot run into the separator column.
		TextHelper.EndWithDotsIfNeeded(this.NameText.gameObject.GetComponent<TextMesh>(), PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x * ConvertHelper.LerpBetween(0.315f, 0.33f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16));
		PositionHelper.AdjustElement(this.SeperatorText.gameObject, PositionHelper.Center, base.gameObject, new Vector3(TourmentEventRankingElement.SeparatorColumnPosition, 1f, 0f), new Axis[]
		{
			Axis.X
		});
		// Wins sit left of the separator and the ratio sits right of it, at the same world
		// distance on both sides.
		this.WinsCountText.transform.position = this.SeperatorText.transform.position - new Vector3(TourmentEventRankingElement.SeparatorToTextDistance, 0f, 0f);
		this.WinRatioText.transform.position = this.SeperatorText.transform.position + new Vector3(TourmentEventRankingElement.SeparatorToTextDistance, 0f, 0f);
		PositionHelper.AdjustElement(this.Status.gameObject, PositionHelper.Center, base.gameObject, new Vector3(TourmentEventRankingElement.StatusColumnPosition, 1f, 0f), new Axis[]
		{
			Axis.X
		});
		PositionHelper.AdjustElement(this.GamesCountText.gameObject, PositionHelper.Center, base.gameObject, new Vector3(TourmentEventRankingElement.GamesCountColumnPosition, 1f, 0f), new Axis[]
		{
			Axis.X
		});
		// Statistics at 40% and ranking points at 60% of the row's height share one column,
		// stacking them vertically.
		PositionHelper.AdjustElement(this.StatisticsText.gameObject, PositionHelper.Center, base.gameObject, new Vector3(TourmentEventRankingElement.StatsisticsCountColumnPosition, 0.4f, 0f), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustElement(this.RankingPointsText.gameObject, PositionHelper.Center, base.gameObject, new Vector3(TourmentEventRankingElement.StatsisticsCountColumnPosition, 0.6f, 0f), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
	}

	/// <summary>
	/// Builds the avatar as a child of the row at local Z -0.1, so it draws in front of the row's
	/// other parts.
	/// </summary>
	private void CreateAvatar()
	{
		this.Avatar = AvatarPart.CreateAvatarPart(false, this.IsPlayerElement, 1.7f, false, AvatarPartBar.ContentType.Nick, AvatarPartBar.ContentType.VirtualGoods);
		this.Avatar.transform.parent = base.transform;
		this.Avatar.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		// AvatarFire serves as the size reference. The call works out the size that fits it to
		// AvatarSize of the row's height while keeping its aspect. The fire's own scale is then
		// reset, and the size is applied to the whole avatar instead.
		Vector3 a = PositionHelper.AdjustSizePerserveAspect(this.Avatar.AvatarFire.gameObject, base.gameObject, Axis.Y, this.AvatarSize, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.Avatar.AvatarFire.transform.localScale = Vector3.one;
		PositionHelper.Resize(this.Avatar.gameObject, a, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.Avatar.LevelText.GetComponent<TextMesh>().characterSize *= 0.7f;
	}

	public TextMeshWrapper PositionText;

	public AvatarPart Avatar;

	public TextMeshWrapper NameText;

	public TextMeshWrapper WinsCountText;

	public TextMeshWrapper SeperatorText;

	public TextMeshWrapper WinRatioText;

	public tk2dSprite Status;

	public TextMeshWrapper GamesCountText;

	public TextMeshWrapper RankingPointsText;

	public TextMeshWrapper StatisticsText;

	/// <summary>
	/// Selects the larger text sizes and is also passed to AvatarPart.CreateAvatarPart.
	/// </summary>
	public bool IsPlayerElement;
}
