/*
 * Runs a three-column faction carousel inside a shop menu. OnLoad builds a one-row DynamicTable
 * from pooled cells, setFactions gives each column a faction, and TargetToFaction scrolls the
 * table to a column. The table listener calls onPressDelegate when a drag starts, which fades out
 * the centred faction's name and the shared description, and onFinishDelegate when scrolling
 * settles, which refreshes the text, fades it back in and toggles the enlist button against the
 * user's faction. A Special event with value 2 on the avatar's main button opens a confirmation
 * dialog and a diamond purchase that changes faction, syncs with the server and rolls back on
 * error.
 */
using System;
using UnityEngine;

public class FactionShop : ShopPart
{
	public TextMeshWrapper headerText;
	public GameObject factionDescription;
	public GameObject TopEdge;
	public GameObject BottomEdge;
	public GameObject BottomLine;
	public SimpleTextScroll factionDescriptionScroll;
	public GameObject factionDescriptionScrollBottom;
	public tk2dSprite LightBackground;
	/// <summary>
	/// Local position of the description scroll's bottom piece, captured in FitToResolution after
	/// layout has placed it.
	/// </summary>
	private Vector3 descriptionBottomPosition;
	private Shader scrollShader;
	private Shader bannerShader;
	public DynamicTable Table;
	public GameObject prefab;
	public Transform PoolObjectRoot;
	private AbstractPool<DynamicTableElement> elementsPool;
	public float buttonTextSize = 3f;
	public float factionNameTextSize = 4f;
	public float factionDescriptionTextSize = 2f;
	/// <summary>
	/// isPressed and pressTime work as a pair: OnMenuEvent sets and clears the flag, and Update
	/// counts seconds while it is set so a release can be judged a tap.
	/// </summary>
	private bool isPressed;
	private float pressTime;
	private int hidingId;
	private int showingId;
	/// <summary>
	/// Checks iPhone first, so an iPhone gets 2.3 even if iPad retina assets are loaded; other
	/// devices get 1.7 or 2.1.
	/// </summary>
	private float HeaderTextSize
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return 2.3f;
			}
			if (CardDynamicAssets.AreIpadRetinaAssetsLoaded())
			{
				return 1.7f;
			}
			return 2.1f;
		}
	}
	private Vector3 HeaderTextPosition
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return new Vector3(0.5f, 0.82f, -2.99f);
			}
			return Vector3.one;
		}
	}
	/// <summary>
	/// Wrap width for the header and description text, three quarters of the menu camera's visible
	/// width; for example, a camera 10 units wide gives 7.5.
	/// </summary>
	private float DescriptionWraplines
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x * 0.75f;
			}
			return PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x * 0.75f;
		}
	}
	private Vector3 EnlistButtonPosition
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return new Vector3(0f, 0.13f, -0.51f);
			}
			return new Vector3(0f, -0.01f, -0.51f);
		}
	}

	/// <summary>
	/// Viewport-style target for the table, passed to the camera-based layout in FitToResolution;
	/// only the Y value differs by device.
	/// </summary>
	private Vector3 TablePosition
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return new Vector3(0.5f, 0.67f, 0f);
			}
			return new Vector3(0.5f, 0.655f, 0f);
		}
	}
	private Vector3 DescripitionPosition
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return new Vector3(0.5f, 0.305f, 0f);
			}
			return new Vector3(0.5f, 0.32f, 0f);
		}
	}
	private Vector3 enlistButtonPosition
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return new Vector3(0f, 0.13f, -0.51f);
			}
			return new Vector3(0f, -0.01f, -0.1f);
		}
	}
	private Vector3 tablePosition
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return new Vector3(0.5f, 0.67f, 0f);
			}
			return new Vector3(0.5f, 0.655f, 0f);
		}
	}

	private Vector3 descripitionPosition
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return new Vector3(0.5f, 0.305f, 0f);
			}
			return new Vector3(0.5f, 0.32f, 0f);
		}
	}
	/// <summary>
	/// Read by index in OnLoad as the scroll text shader's max fade distance, min fade distance and
	/// centre offset; the two devices differ only in the offset.
	/// </summary>
	private float[] SrollTextParamters
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return new float[]
				{
					0.45f,
					0.3f,
					-0.25f
				};
			}
			return new float[]
			{
				0.45f,
				0.3f,
				-0.15f
			};
		}
	}

	/// <summary>
	/// Interpolates by screen aspect between the 3:4 value and the 9:16 value, so only Y moves,
	/// from 0.89 towards 0.88.
	/// </summary>
	private Vector3 backGroundPosition
	{
		get
		{
			return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.89f), new Vector3(0.5f, 0.88f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		}
	}

	/// <summary>
	/// Time is counted from the frame after the press, and reset to zero on any frame without a
	/// press.
	/// </summary>
	public void Update()
	{
		if (this.isPressed)
		{
			this.pressTime += Time.deltaTime;
		}
		else
		{
			this.pressTime = 0f;
		}
	}

	/// <summary>
	/// Shaders are looked up by name at runtime; the listener links the table's press and
	/// target-finished events to onPressDelegate and onFinishDelegate.
	/// </summary>
	public override void Initialize()
	{
		this.scrollShader = Shader.Find("Tequila/3D Text Shader Scroll");
		this.bannerShader = Shader.Find("Refract2D/1 Background/4 Refractors");
		this.factionDescription.GetComponent<Renderer>().material.shader = this.scrollShader;
		this.Table.AddListener(new FactionShop.FactionElementListener(new ActionDelegate(this.onPressDelegate), new ActionDelegate(this.onFinishDelegate)));
		this.headerText.WorldCharacterSize = this.HeaderTextSize;
	}

	/// <summary>
	/// The iPhone-only block runs first; the background, table and description are then placed for
	/// every device, using values that already carry the device checks.
	/// </summary>
	public override void FitToResolution()
	{
		this.ChangeRenderQueue();
		if (CardDynamicAssets.IsThisIPhone())
		{
			PositionHelper.AdjustElement(this.headerText.gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, this.HeaderTextPosition, new Axis[]
			{
				Axis.X,
				Axis.Y
			});
			this.headerText.transform.localPosition = this.headerText.transform.localPosition.getWithZ(this.HeaderTextPosition.z);
			PositionHelper.AdjustSizePerserveAspect(this.LightBackground.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, 1f, new Axis[]
			{
				Axis.X,
				Axis.Y
			});
			PositionHelper.AdjustSize(this.LightBackground.gameObject, MainMenuManager.Instance.MenuCamera, new Vector3(0f, 0.5f, 0f), new Axis[]
			{
				Axis.Y
			});
			// Scales the current height, so each run of this method multiplies it by another 1.3.
			this.factionDescriptionScroll.TouchBoxHeight *= 1.3f;
			PositionHelper.AdjustElement(this.BottomLine.gameObject, PositionHelper.Center, this.factionDescriptionScroll.BottomEdge.Mask, PositionHelper.Top, new Axis[]
			{
				Axis.X,
				Axis.Y
			});
			PositionHelper.AdjustElement(this.BottomEdge, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, new Vector3(0.5f, 0.05f), new Axis[]
			{
				Axis.Y
			});
			PositionHelper.AdjustElement(this.factionDescriptionScrollBottom, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, new Vector3(0.5f, 0.16f), new Axis[]
			{
				Axis.Y
			});
		}
		PositionHelper.AdjustElement(this.LightBackground.gameObject, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, this.backGroundPosition, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		// Maps the table's touchbox centre onto the camera point given by TablePosition, on X and
		// Y only.
		PositionHelper.AdjustElement(this.Table.gameObject, new Vector3(0.5f, 0.5f, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox),
			MainMenuManager.Instance.MenuCamera.gameObject, this.TablePosition, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromCamera), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromPosition), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.Table.TouchBoxWidth = PositionHelper.GetSize(this.MenuCamera).x;
		// The table gets half of the height left after the header and tabs; for example, camera
		// 10, header 1.5 and tabs 1 give (10 - 1.5 - 1) / 2 = 3.75.
		this.Table.TouchBoxHeight = (PositionHelper.GetSize(this.MenuCamera).y - PositionHelper.GetSize(this.ParentMenu.Header.gameObject).y - PositionHelper.GetCompoundSize(this.ParentMenu.Tabs.gameObject, false).y) / 2f;
		PositionHelper.AdjustElement(this.factionDescriptionScroll.transform.parent.gameObject, PositionHelper.Center, this.MenuCamera, this.DescripitionPosition, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.descriptionBottomPosition = this.factionDescriptionScrollBottom.transform.localPosition;
		// The layout calls above move only X and Y, so depth is set here afterwards.
		this.Table.transform.localPosition = this.Table.transform.localPosition.getWithZ(-0.55f);
		this.SetGoodZPositions();
		TextHelper.WrapLines(this.headerText.GetComponent<TextMesh>(), this.DescriptionWraplines, 10, 10f);
	}

	public override void AfterTranslation(Language language, bool firstTime)
	{
		this.UpdateTexts();
	}

	/// <summary>
	/// Column and row data are changed between StartModify and EndModify; cells are read through
	/// GetCellElement only after EndModify.
	/// </summary>
	public override void OnLoad()
	{
		this.Table.StartModify();
		// Three columns, one row, with every cell drawing its element from one shared pool.
		this.Table.SetDimension(3, 1);
		DynamicTable.RowData rowData = this.Table.GetRowData(0);
		rowData.Height = 2f;
		rowData.TopPadding = (rowData.BottomPadding = 0f);
		this.Table.SetRowData(0, rowData);
		this.elementsPool = new PrefabComponentPool<DynamicTableElement>(this.prefab, this.PoolObjectRoot);
		for (int i = 0; i < 3; i++)
		{
			DynamicTable.ColumnData columnData = this.Table.GetColumnData(i);
			columnData.Width = 0.8f;
			columnData.LeftPadding = (columnData.RightPadding = 0f);
			this.Table.SetColumnData(i, columnData);
			DynamicTableElementData data = new ToolkitDynamicTableElementData();
			data.Pool = this.elementsPool;
			this.Table.SetCellData(i, 0, data);
		}
		this.Table.EndModify();
		this.setFactions();
		// The column is the user's faction value minus one, so value 2 targets column 1; a value
		// of 0 or below falls back to column 0.
		this.TargetToFaction((int)UserInterface.CurrentUser.Faction > 0 ? ((int)UserInterface.CurrentUser.Faction - 1) : 0);
		this.factionDescriptionScroll.SetEndOrnamentShaderParameters(0.55f, 0.61f, CardDynamicAssets.IsThisIPhone() ? -0.05f : 0.03f, new Color(1f, 0.9372549f, 0.83137256f, 1f));
		this.factionDescriptionScroll.BottomEdge.Border.transform.localPosition = new Vector3(0f, 0.45f, 0f);
		this.factionDescriptionScroll.ornamentEndYOffset = -0.1f;
		this.factionDescriptionScroll.SetEndOrnamentState(true);
		// Replaces the scroll text shader, then feeds it the three device-dependent values from
		// SrollTextParamters.
		this.factionDescriptionScroll.Texts[0].gameObject.GetComponent<Renderer>().material.shader = Shader.Find("Custom/VerticalScrollText");
		this.factionDescriptionScroll.Texts[0].gameObject.GetComponent<Renderer>().material.SetFloat("_MaxFadeDistance", this.SrollTextParamters[0]);
		this.factionDescriptionScroll.Texts[0].gameObject.GetComponent<Renderer>().material.SetFloat("_MinFadeDistance", this.SrollTextParamters[1]);
		this.factionDescriptionScroll.Texts[0].gameObject.GetComponent<Renderer>().material.SetFloat("_CenterOffset", this.SrollTextParamters[2]);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		// Press and release tracking runs before the other checks, so the tap test below sees the
		// flag already cleared.
		if (evt.Type == MenuEventType.Press && !this.isPressed)
		{
			this.isPressed = true;
		}
		else if (evt.Type == MenuEventType.Release && this.isPressed)
		{
			this.isPressed = false;
		}
		if (element == this.ParentMenu.Avatar.MainButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			(MainMenuManager.Instance.dialogs[1] as DialogBox).Show(LanguageManager.Instance.Text[Sheet.Others, 53].ToString(), LanguageManager.Instance.Text[Sheet.Others, 52].ToString().Replace("[X]", BalanceInterface.GetCurrentBalance().FactionChangeCost.ToString()), delegate(DialogWindow dialog, int button)
			{
				if (button == 1)
				{
					// The faction bought is the one centred in the table when the player confirms;
					// the success callback reads the centred cell again.
					PurchaseFlow.Start(PurchaseType.FactionChange, this.Table.GetCellElement(this.GetCenterFactionIndex(), 0).GetComponent<FactionElement>().faction, PurchaseCurrency.Diamonds, BalanceInterface.GetCurrentBalance().FactionChangeCost, delegate
					{
						CardFraction oldFaction = UserInterface.CurrentUser.Faction;
						FactionElement component = this.Table.GetCellElement(this.GetCenterFactionIndex(), 0).GetComponent<FactionElement>();
						UserInterface.CurrentUser.Faction = component.faction;
						SoundManager.Instance.PlaySfx(SoundFileNames.GetFactionEnsignSoundFilename(component.faction));
						SwrveUserPreferences.updateFaction();
						SwrveUserPreferences.commitProperties();
						// Saved before any change so the error branch can restore both faction and
						// avatar.
						int avatarID = UserInterface.CurrentUser.AvatarID;
						if (oldFaction != UserInterface.CurrentUser.Faction)
						{
							int defaultAvatarIdForFaction = AvatarHelper.GetDefaultAvatarIdForFaction(UserInterface.CurrentUser.Faction);
							// A result of -1 means the faction has no default avatar, and the
							// current avatar is kept.
							if (defaultAvatarIdForFaction != -1)
							{
								UserInterface.CurrentUser.AvatarID = defaultAvatarIdForFaction;
							}
						}
						SFSAPIRequests.SynchronizeOptions(null, null, null, null, false, null, null, delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, Sfs2X.Entities.Data.SFSObject parameters)
						{
							if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.NoError)
							{
								// Turns off particles on all three columns before restarting the
								// effects on the newly chosen faction only.
								this.Table.GetCellElement(0, 0).GetComponent<FactionElement>().particles.SetActive(false);
								this.Table.GetCellElement(1, 0).GetComponent<FactionElement>().particles.SetActive(false);
								this.Table.GetCellElement(2, 0).GetComponent<FactionElement>().particles.SetActive(false);
								component.DisableParticles();
								component.EnableParticles();
								component.activationParticles.SetActive(true);
								component.particles.SetActive(true);
								UserInterface.CurrentUser.RecalculateCardsValues();
								PlayerInfoSynchronizer.Synchronize(delegate
								{
								}, null);
							}
							else
							{
								// On a server error the purchase is cancelled and the local user
								// goes back to the saved faction and avatar.
								PurchaseFlow.Cancel();
								UserInterface.CurrentUser.Faction = oldFaction;
								UserInterface.CurrentUser.AvatarID = avatarID;
							}
							// Runs on both success and error, so the avatar shows whichever
							// faction and avatar the user ends up with.
							this.Avatar.AvatarID = UserInterface.CurrentUser.AvatarID;
							this.Avatar.Faction = UserInterface.CurrentUser.Faction;
							this.Avatar.ChangeButtonToAvatar();
						});
					});
					dialog.Hide(null);
				}
				else if (button == 2)
				{
					// Button 2 closes the dialog and reports a cancel event for the centred
					// faction.
					SwrveWrapper.sendFactionsChangeEvent(SwrveEventsDictionary.ARMORY_FACTIONS_ENSIGN_CANCEL, this.Table.GetCellElement(this.GetCenterFactionIndex(), 0).GetComponent<FactionElement>().faction);
					dialog.Hide(null);
				}
			}, DialogBox.ab.Two, true);
		}
		else if (element.name.StartsWith("FactionShopElement") && evt.Type == MenuEventType.Release && this.pressTime < 0.15f)
		{
			FactionElement faction = element.gameObject.GetComponentInParent<FactionElement>();
			if (faction != null)
			{
				// The jump to the tapped column is handed to the scheduler instead of running
				// inside this event handler.
				Scheduler.Instance.AddTaskAtFrame(0, delegate
				{
					this.TargetToFaction((int)faction.faction - 1);
				});
			}
		}
	}

	public override Menu GetMenu()
	{
		return CardMenuHelper.MarketplaceMenu.GetSubmenu("FactionsMenu", false);
	}

	/// <summary>
	/// No animation: the avatar is restored and onFinish is called at once, whatever the value of
	/// immediate.
	/// </summary>
	public override void Leave(ActionDelegate onFinish = null, bool immediate = false)
	{
		this.Avatar.ChangeButtonToAvatar();
		if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>
	/// Each time the menu is shown it re-centres on the user's current faction and refreshes the
	/// scroll before setting the button label.
	/// </summary>
	public override void SwitchTo(ActionDelegate onFinish = null, bool immediate = false)
	{
		this.TargetToFaction((int)UserInterface.CurrentUser.Faction > 0 ? ((int)UserInterface.CurrentUser.Faction - 1) : 0);
		this.factionDescriptionScroll.NotifyContentChanged();
		this.SetAvatarPart();
		if (onFinish != null)
		{
			onFinish();
		}
	}

	public override void SetAvatarPart()
	{
		this.Avatar.ChangeButtonToAvatar();
		// Sets the button's first TextMesh to the localised label, then animates
		// BigButton.TextVisibility with a linear transform.
		GameObjectHelper.GetAllComponentsInChildren<TextMesh>(this.Button.gameObject, true, true)[0].text = LanguageManager.Instance.Text[Sheet.Others, 48];
		ITransform[] transforms = new ITransform[]
		{
			new ST.LinearFloatTransformParam<BigButton>(1f, 0.1f, true, (float t) => t, (BigButton obj) => obj.TextVisibility, delegate(BigButton obj, float v)
			{
				obj.TextVisibility = v;
			})
		};
		TransformManager.Instance.AddTransform(this.Button.gameObject, transforms);
	}

	/// <summary>
	/// An open quick menu is hidden first; each help entry's position and circular cutout are
	/// interpolated between the 3:4 and 9:16 layouts.
	/// </summary>
	public override void SwitchHelp()
	{
		if (this.Header.IsQuickMenuOpen)
		{
			this.Header.Hide(null);
		}
		HelpEntry[] entries = new HelpEntry[]
		{
			new HelpEntry(0, LanguageManager.Instance.Text[Sheet.Help, 63], ConvertHelper.LerpBetween(new Vector3(0f, 1.33f, 0f), new Vector3(0f, 1.28f, 0f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), new Vector3(100f, 100f, 100f), new Cutout(0.5f, 0.65f, 1f, ConvertHelper.LerpBetween(0.3f, 0.35f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), CutoutShape.Circle)),
			new HelpEntry(0, LanguageManager.Instance.Text[Sheet.Help, 64], ConvertHelper.LerpBetween(new Vector3(0.58f, 0.05f, 0f), new Vector3(0.89f, 0.05f, 0f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), ConvertHelper.LerpBetween(new Vector3(0.54f, -0.2f, 0f), new Vector3(0.7f, -0.2f, 0f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), new Cutout(0.5f, ConvertHelper.LerpBetween(0.25f, 0.35f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 1f, ConvertHelper.LerpBetween(0.35f, 0.25f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), CutoutShape.Circle))
		};
		HelpManager.Instance.CreateAndShow(entries, string.Empty, string.Empty);
	}

	/// <summary>
	/// Fixes the column order that TargetToFaction and the faction-minus-one index depend on.
	/// </summary>
	private void setFactions()
	{
		this.Table.GetCellElement(0, 0).GetComponent<FactionElement>().Setup(CardFraction.Enchanters, this.factionNameTextSize, this.factionDescriptionTextSize);
		this.Table.GetCellElement(1, 0).GetComponent<FactionElement>().Setup(CardFraction.Rogues, this.factionNameTextSize, this.factionDescriptionTextSize);
		this.Table.GetCellElement(2, 0).GetComponent<FactionElement>().Setup(CardFraction.Warriors, this.factionNameTextSize, this.factionDescriptionTextSize);
	}

	/// <summary>
	/// Fades the current text first, then cancels transforms owned by this object, such as the
	/// ornament animation started in onFinishDelegate, before scrolling.
	/// </summary>
	private void TargetToFaction(int index)
	{
		this.onPressDelegate();
		TransformManager.Instance.CancelTransformsFromOwner(this.gameObject);
		Vector3 cellPosition = this.Table.GetCellPosition(index, 0);
		this.Table.TargetToPosition((Vector2)cellPosition, null, null);
	}

	/// <summary>
	/// Finds the cell nearest the table root shifted by the table's X scroll offset; the row and
	/// found results are discarded and the column is returned.
	/// </summary>
	private int GetCenterFactionIndex()
	{
		int column;
		int row;
		bool found;
		this.Table.GetNearestCell(this.Table.Root.position + new Vector3(this.Table.Position.x, 0f, 0f), out column, out row, out found);
		return column;
	}

	/// <summary>
	/// Cancels the centred element's running transforms so a fade-in still in progress cannot undo
	/// this fade-out of its name and the description.
	/// </summary>
	private void onPressDelegate()
	{
		FactionElement component = this.Table.GetCellElement(this.GetCenterFactionIndex(), 0).GetComponent<FactionElement>();
		TransformManager.Instance.CancelTransformsFromOwner(component.gameObject);
		ITransform[] transforms = new ITransform[]
		{
			new ST.RecursiveVisibilityTransform(0f, 0.1f, true, false)
		};
		TransformManager.Instance.AddTransform(component.name.gameObject, component.gameObject, transforms);
		transforms = new ITransform[]
		{
			new ST.RecursiveVisibilityTransform(0f, 0.1f, true, false)
		};
		TransformManager.Instance.AddTransform(this.factionDescription, component.gameObject, transforms);
	}

	/// <summary>
	/// Text is updated while both pieces are still faded out, then they fade back in and the end
	/// ornament animates to a fixed colour.
	/// </summary>
	private void onFinishDelegate()
	{
		FactionElement component = this.Table.GetCellElement(this.GetCenterFactionIndex(), 0).GetComponent<FactionElement>();
		TransformManager.Instance.CancelTransformsFromOwner(component.gameObject);
		this.UpdateTexts();
		ITransform[] transforms = new ITransform[]
		{
			new ST.RecursiveVisibilityTransform(1f, 0.1f, true, false)
		};
		TransformManager.Instance.AddTransform(component.name.gameObject, component.gameObject, transforms);
		transforms = new ITransform[]
		{
			new ST.RecursiveVisibilityTransform(1f, 0.1f, true, false)
		};
		TransformManager.Instance.AddTransform(this.factionDescription, component.gameObject, transforms);
		this.factionDescriptionScroll.EndOrnamentAnimateShow(ColorHelper.GetColor(this.factionDescriptionScroll.EndingOrnament.gameObject), new Color(1f, 0.9372549f, 0.8352941f, 1f), 0.2f, this.gameObject);
		// A faction other than the user's turns the avatar into the enlist button and makes the
		// button active; the user's own faction shows particles and disables the button.
		if (component.faction != UserInterface.CurrentUser.Faction)
		{
			component.particles.SetActive(false);
			this.ParentMenu.Avatar.ChangeAvatarToButton(true);
			this.Button.ChangeState(ButtonState.Active);
		}
		else
		{
			component.particles.SetActive(true);
			this.ParentMenu.Avatar.ChangeButtonToAvatar();
			this.Button.ChangeState(ButtonState.Nonactive);
		}
	}

	/// <summary>
	/// The cell lookup is skipped when the table has no rows or columns, so only the button label
	/// changes then.
	/// </summary>
	private void UpdateTexts()
	{
		GameObjectHelper.GetAllComponentsInChildren<TextMesh>(this.Button.gameObject, true, true)[0].text = LanguageManager.Instance.Text[Sheet.Others, 48];
		if (this.Table.ColumnsCount > 0 && this.Table.RowsCount > 0)
		{
			FactionElement component = this.Table.GetCellElement(this.GetCenterFactionIndex(), 0).GetComponent<FactionElement>();
			component.AfterTranslation();
			// Copies the centred faction's description into the shared description text, wraps it,
			// and sets it as the scroll's first text so the scroll measures the new content.
			this.factionDescription.GetComponent<TextMeshWrapper>().Text = component.description.GetComponent<TextMeshWrapper>().Text;
			TextHelper.WrapLines(this.factionDescription.GetComponent<TextMesh>(), this.DescriptionWraplines, 0, 0f);
			this.factionDescriptionScroll.Texts[0] = this.factionDescription.GetComponent<TextMeshWrapper>();
			this.factionDescriptionScroll.NotifyContentChanged();
			this.headerText.Text = LanguageManager.Instance.Text[Sheet.Others, 49];
			TextHelper.WrapLines(this.headerText.GetComponent<TextMesh>(), this.DescriptionWraplines, 10, 10f);
		}
	}

	/// <summary>
	/// Queue 3000 is Unity's Transparent queue; the edges and the scroll text share it.
	/// </summary>
	private void ChangeRenderQueue()
	{
		GameObjectHelper.SetTheSameRenderQueue(3000, this.TopEdge);
		GameObjectHelper.SetTheSameRenderQueue(3000, this.BottomEdge);
		this.factionDescriptionScroll.Texts[0].GetComponent<Renderer>().material.renderQueue = 3000;
	}

	/// <summary>
	/// Pulls the top and bottom lines to -0.5 and sets both scroll masks to 0.017 in local depth.
	/// </summary>
	private void SetGoodZPositions()
	{
		GameObject gameObject = this.BottomLine.gameObject;
		gameObject.transform.localPosition = gameObject.transform.localPosition.getWithZ(-0.5f);
		gameObject = this.TopEdge.transform.FindChild("TopLine").gameObject;
		gameObject.transform.localPosition = gameObject.transform.localPosition.getWithZ(-0.5f);
		this.factionDescriptionScroll.BottomEdge.Mask.transform.localPosition = this.factionDescriptionScroll.BottomEdge.Mask.transform.localPosition.getWithZ(0.017f);
		this.factionDescriptionScroll.TopEdge.Mask.transform.localPosition = this.factionDescriptionScroll.TopEdge.Mask.transform.localPosition.getWithZ(0.017f);
	}

	/// <summary>
	/// Casts each created element with as, so an element that is not a FactionElement comes back as
	/// null.
	/// </summary>
	private class FactionElementsPool : PrefabComponentPool<DynamicTableElement>
	{
		public FactionElementsPool(GameObject original, Transform root) : base(original, root)
		{
		}

		protected override DynamicTableElement CreateElement()
		{
			FactionElement factionElement = base.CreateElement() as FactionElement;
			return factionElement;
		}
	}

	/// <summary>
	/// Forwards table events to the two delegates without null checks; Initialize always passes
	/// both.
	/// </summary>
	private class FactionElementListener : DynamicTableListenerAdapter
	{
		private ActionDelegate onPress;
		private ActionDelegate onFinish;
		public FactionElementListener(ActionDelegate onPress = null, ActionDelegate onFinish = null)
		{
			this.onPress = onPress;
			this.onFinish = onFinish;
		}

		public override void OnTargetFinished()
		{
			this.onFinish();
		}

		public override void OnPressed(Vector3 position)
		{
			this.onPress();
		}
	}
}
