/*
 * Fills in and lays out one bonus row for the dynamic table. DoCreate runs once per element and
 * attaches a pooled skill icon under SkillPart. DoInitialize runs after it: it shows or hides the
 * count and subtotal texts by OnlyBonus, picks the icon part and texts from the bonus type, sizes
 * the background, positions everything and then trims the name. Layout must come after the texts
 * and the background are set, because it measures the text bounds and scales most offsets by the
 * background's width. All sizes and positions come from named parameters on the table's menu
 * manager.
 */
using System;
using UnityEngine;

public class TourmentEventBonusItem : DynamicTableElement
{
    public GridTextureColor Background;
    public TextMeshWrapper NameText;
    public TextMeshWrapper BonusText;
    public TextMeshWrapper QtyText;
    public TextMeshWrapper SubtotalText;
    public TextMeshWrapper ConditionTypeText;
    public GameObject IconRoot;
    public GameObject SkillPart;
    public SkillImageObject SkillIcon;
    public GameObject RiskPart;
    public TextMeshWrapper RiskText;
    public GameObject FactionPart;
    public tk2dSprite FactionIcon;
    public GameObject ElementPart;
    public tk2dSprite ElementIcon;
    public GameObject FacturePart;
    public tk2dSprite FactureIcon;

    /// <summary>
    /// Typed view of the base element's data, null if the stored data has another type, so every
    /// method below relies on the table passing a TourmentEvnetBonusItemData.
    /// </summary>
    public TourmentEvnetBonusItemData Data
    {
        get { return base.Data as TourmentEvnetBonusItemData; }
    }

    protected override void DoCreate()
    {
        SkillIcon = SkillImageManager.Instance.Pop();
        // Reparenting a GameObject does not change its layer, so the pooled icon's layer is set
        // explicitly.
        SkillIcon.gameObject.layer = LayerMask.NameToLayer("Menu");
        SkillIcon.transform.parent = SkillPart.transform;
        SkillIcon.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Reads the typed Data property instead of the data argument, so base.Data must already hold
    /// the same object when this runs.
    /// </summary>
    protected override void DoInitialize(DynamicTableElementData data)
    {
        QtyText.gameObject.SetActive(!Data.OnlyBonus);
        SubtotalText.gameObject.SetActive(!Data.OnlyBonus);

        // Order matters: EmplaceElements measures the filled texts and the resized background.
        SetIconContent();
        SetTextContent();
        ResizeBackground();
        EmplaceElements();

        // The name is cut with dots, at its shown size, where the bonus column begins.
        TextHelper.EndWithDotsIfNeeded(NameText,
            PositionHelper.GetPosition(BonusText.gameObject, PositionHelper.Left).x - PositionHelper.GetPosition(NameText.gameObject, PositionHelper.Left).x);
    }

    /// <summary>
    /// Hides all five icon parts, then shows only the one for the bonus type, so an unlisted type
    /// leaves them all hidden. A faction or element value without a branch keeps whatever sprite
    /// the reused sprite object already had.
    /// </summary>
    private void SetIconContent()
    {
        SkillPart.SetActive(false);
        RiskPart.SetActive(false);
        FactionPart.SetActive(false);
        ElementPart.SetActive(false);
        FacturePart.SetActive(false);

        switch (Data.Data.Type)
        {
            case TourmentEventBounusType.Skill:
                SkillPart.SetActive(true);
                SkillIcon.Initialize(SkillsInterface.GetSkillById(Data.Data.MainSkill).IconName);
                break;

            case TourmentEventBounusType.MinRisk:
                RiskPart.SetActive(true);
                // Risk icons show only a sign and the limit, so Value 3 gives "≥3"; the full
                // wording goes to NameText.
                RiskText.Text = "≥" + Data.Data.Value;
                break;

            case TourmentEventBounusType.MaxRisk:
                RiskPart.SetActive(true);
                RiskText.Text = "≤" + Data.Data.Value;
                break;

            case TourmentEventBounusType.Faction:
                FactionPart.SetActive(true);
                if (Data.Data.Faction == CardFraction.Warriors)
                {
                    FactionIcon.SetSprite("ui_filters_faction_warriors");
                }
                else if (Data.Data.Faction == CardFraction.Rogues)
                {
                    FactionIcon.SetSprite("ui_filters_faction_rouges");
                }
                else if (Data.Data.Faction == CardFraction.Enchanters)
                {
                    FactionIcon.SetSprite("ui_filters_faction_mages");
                } 
                break;

            case TourmentEventBounusType.Element:
                ElementPart.SetActive(true);
                if (Data.Data.Element == CardElement.Ash)
                {
                    ElementIcon.SetSprite("ui_filters_elements_dust");
                }
                else if (Data.Data.Element == CardElement.Fire)
                {
                    ElementIcon.SetSprite("ui_filters_elements_fire");
                }
                else if (Data.Data.Element == CardElement.Water)
                {
                    ElementIcon.SetSprite("ui_filters_elements_water");
                }
                else if (Data.Data.Element == CardElement.Wood)
                {
                    ElementIcon.SetSprite("ui_filters_elements_nature");
                }
                break;

            case TourmentEventBounusType.CardType:
                FacturePart.SetActive(true);
                // Every card type other than Mercenary gets the hero sprite.
                if (Data.Data.BonusCardType == CardType.Mercenary)
                {
                    FactureIcon.SetSprite("ui_filters_card_paper");
                }
                else
                {
                    FactureIcon.SetSprite("ui_filters_card_hero");
                }
                break;
        }
    }

    /// <summary>
    /// Bonus-only rows put "+" before the bonus. Quantity and subtotal read this bonus ID's count
    /// from BonusCounter, with 0 passed as the fallback, and are filled even while hidden. For
    /// example, Bonus 5 with count 3 gives "x3" and "15".
    /// </summary>
    private void SetTextContent()
    {
        NameText.Text = GetNameTextContent();
        BonusText.Text = Data.OnlyBonus ? "+" + Data.Data.Bonus : Data.Data.Bonus.ToString();
        QtyText.Text = "x" + Data.BonusCounter.SafeGet(Data.Data.ID, 0);
        SubtotalText.Text = (Data.Data.Bonus * Data.BonusCounter.SafeGet(Data.Data.ID, 0)).ToString();
        // Team-condition bonuses get one localized label, and every other condition gets the
        // other.
        ConditionTypeText.Text = Data.Data.Condition == TourmentEventBonusCondition.Team ?
            LanguageManager.Instance.Text[Sheet.Events, 30] :
            LanguageManager.Instance.Text[Sheet.Events, 31];
    }

    /// <summary>
    /// Reshapes the background to the configured width over height by resizing column 1, scales it
    /// to the configured width, then reweights its three columns to 0.25/0.7/0.25 while keeping the
    /// size. For example, width 400 and height 80 give aspect 5. The height parameter must be
    /// nonzero.
    /// </summary>
    private void ResizeBackground()
    {
        var width = Table.MenuManager.Parameters.GetFloat("tourment_bonus_item_width");
        var height = Table.MenuManager.Parameters.GetFloat("tourment_bonus_item_height");
        var aspect = width / height;

        Background.ChangeAspectByResizeColumn(aspect, 1, true);
        PositionHelper.AdjustWidth(Background.gameObject, width);
        Background.SetColumnWeightPerserveSize(new float[] { 0.25f, 0.7f, 0.25f });
    }

    private void EmplaceElements()
    {
        // The four row texts share one character size, and the condition label has its own.
        SubtotalText.ScreenCharacterSize =
        QtyText.ScreenCharacterSize =
        BonusText.ScreenCharacterSize =
        NameText.ScreenCharacterSize =
        Table.MenuManager.Parameters.GetFloat("tourment_bonus_item_char");
        ConditionTypeText.ScreenCharacterSize =
        Table.MenuManager.Parameters.GetFloat("tourment_bonus_item_condition_char");

        PositionHelper.AdjustElement(NameText.gameObject, PositionHelper.Left, Background.gameObject, 
            Table.MenuManager.Parameters.GetVector3("tourment_bonus_item_name_text_pos"), Axis.X, Axis.Y);

        // Quantity and subtotal are placed only when they are shown.
        if (!Data.OnlyBonus)
        {
            PositionHelper.AdjustElement(QtyText.gameObject, PositionHelper.Center, Background.gameObject,
            Table.MenuManager.Parameters.GetVector3("tourment_bonus_item_qty_text_pos"), Axis.X, Axis.Y);
            PositionHelper.AdjustElement(SubtotalText.gameObject, PositionHelper.Center, Background.gameObject,
            Table.MenuManager.Parameters.GetVector3("tourment_bonus_subtotal_name_text_pos"), Axis.X, Axis.Y);

        }

        PositionHelper.AdjustElement(BonusText.gameObject, PositionHelper.Left, Background.gameObject, 
            Table.MenuManager.Parameters.GetVector3("tourment_bonus_item_bonus_text_pos"), Axis.X, Axis.Y);

        // The condition label's left edge is snapped to BonusText's right edge, then pushed right
        // by a fraction of the background width.
        PositionHelper.AdjustElement(ConditionTypeText.gameObject, PositionHelper.Left, BonusText.gameObject, PositionHelper.Right, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(ConditionTypeText.gameObject, PositionHelper.Left, BonusText.gameObject, PositionHelper.Right, Axis.X, Axis.Y);
        ConditionTypeText.transform.position += Table.MenuManager.Parameters.GetFloat("tourment_bonus_item_dist_bonus_condition")
            * PositionHelper.GetSize(Background.gameObject).x * Vector3.right;


        // dif spans from BonusText's left edge to the label's right edge. Moving both left by half
        // of it centers the pair on BonusText's configured position. For example, a 30-unit span
        // moves both 15 units left, so the pair's midpoint lands where BonusText's left edge was.
        var dif = PositionHelper.GetPosition(ConditionTypeText.gameObject, PositionHelper.Right).x -
            PositionHelper.GetPosition(BonusText.gameObject, PositionHelper.Left).x;

        BonusText.transform.position += dif * .5f * Vector3.left;
        ConditionTypeText.transform.position += dif * .5f * Vector3.left;

        // The icon scale is always measured on FactionPart, which is turned on only for the
        // measurement and then restored. Whichever part is visible, IconRoot therefore gets the
        // same scale.
        var b = FactionPart.activeSelf;
        FactionPart.SetActive(true);

        // Resetting to one first keeps the scale factor absolute, so re-initializing a reused row
        // does not compound it.
        IconRoot.transform.localScale = Vector3.one;
        var scale = PositionHelper.GetAdjustSizePerserveAspect(FactionPart, Background.gameObject, Axis.Y,
            Table.MenuManager.Parameters.GetFloat("tourment_bonus_item_icon_height"), Axis.Y).y;
        FactionPart.SetActive(b);
        IconRoot.transform.localScale *= scale;
        PositionHelper.AdjustElement(IconRoot, PositionHelper.Center, Background.gameObject,
            Table.MenuManager.Parameters.GetVector3("tourment_bonus_item_icon_pos"), Axis.X, Axis.Y);

        // Only risk rows resize RiskText, because the other types hide RiskPart.
        if (Data.Data.Type == TourmentEventBounusType.MinRisk || Data.Data.Type == TourmentEventBounusType.MaxRisk)
        {
            RiskText.ScreenCharacterSize = Table.MenuManager.Parameters.GetFloat("tourment_bonus_item_risk_char");
        }

        // The pooled skill icon is sized on its own to the configured share of the background
        // height.
        if (Data.Data.Type == TourmentEventBounusType.Skill)
        {
            PositionHelper.AdjustSizePerserveAspect(SkillIcon.gameObject, Background.gameObject, Axis.Y,
            Table.MenuManager.Parameters.GetFloat("tourment_bonus_item_icon_height"), Axis.X, Axis.Y);
        }

    }

    /// <summary>
    /// Returns the localized name for the bonus type and value. Skill rows use the skill's own
    /// name. Risk rows replace "[X]" with the limit, so Value 4 puts "4" where the placeholder was.
    /// Any type or value without a case here falls through to an empty string.
    /// </summary>
    private string GetNameTextContent()
    {
        if (Data.Data.Type == TourmentEventBounusType.Skill)
        {
            return SkillsInterface.GetSkillById(Data.Data.MainSkill).Name;
        }

        if (Data.Data.Type == TourmentEventBounusType.CardType)
        {
            switch (Data.Data.BonusCardType)
            {
                case CardType.Mercenary:
                    return LanguageManager.Instance.Text[Sheet.Events, 57];

                case CardType.Hero:
                    return LanguageManager.Instance.Text[Sheet.Events, 45];

            }
        }

        if (Data.Data.Type == TourmentEventBounusType.Element)
        {
            switch (Data.Data.Element)
            {
                case CardElement.Fire:
                    return LanguageManager.Instance.Text[Sheet.Events, 37];

                case CardElement.Wood:
                    return LanguageManager.Instance.Text[Sheet.Events, 38];

                case CardElement.Water:
                    return LanguageManager.Instance.Text[Sheet.Events, 39];

                case CardElement.Ash:
                    return LanguageManager.Instance.Text[Sheet.Events, 40];
            }
        }

        if (Data.Data.Type == TourmentEventBounusType.Faction)
        {
            switch (Data.Data.Faction)
            {
                case CardFraction.Enchanters:
                    return LanguageManager.Instance.Text[Sheet.Events, 34];

                case CardFraction.Warriors:
                    return LanguageManager.Instance.Text[Sheet.Events, 35];

                case CardFraction.Rogues:
                    return LanguageManager.Instance.Text[Sheet.Events, 36];
            }
        }

        if (Data.Data.Type == TourmentEventBounusType.MaxRisk)
        {
            return LanguageManager.Instance.Text[Sheet.Events, 33].Replace("[X]", Data.Data.Value.ToString());
        }

        if (Data.Data.Type == TourmentEventBounusType.MinRisk)
        {
            return LanguageManager.Instance.Text[Sheet.Events, 32].Replace("[X]", Data.Data.Value.ToString());
        }


        return string.Empty;
    }
}
