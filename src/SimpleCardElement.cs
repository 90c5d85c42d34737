/*
 * Shows one pooled card in a dynamic table row. DoInitialize borrows a Card from the card manager,
 * sizes and centres it, then fits the optional shadow and the touch box around it. DoClear returns
 * the card to the pool. The shadow copy and button component are created only on first use, so
 * reused elements do not gain duplicates.
 */
using System;
using UnityEngine;

public class SimpleCardElement : DynamicTableElement {
	/// <summary>
	/// Per-row data. A null ShadowPrefab leaves the element without a shadow.
	/// </summary>
	public class LogicData : DynamicTableElementData {
		public CardData Card;

		public float Width;

		public tk2dSprite ShadowPrefab;
	}

	private bool isInitialized;

	public Card CardObject;

	public tk2dSprite Shadow;

	public ProcedurallyAnimatedButton Button;

	protected override void DoInitialize(DynamicTableElementData data)
	{
		SimpleCardElement.LogicData logicData = data as SimpleCardElement.LogicData;
		if (!this.isInitialized) {
			this.Initialize(logicData);
		}
		this.CardObject = CardManager.Instance.PopCard();
		this.CardObject.Initialize(logicData.Card);
		this.CardObject.RequireFrontTexture = true;
		this.CardObject.gameObject.layer = LayerMask.NameToLayer("Menu");
		PositionHelper.AdjustWidth(this.CardObject.gameObject, logicData.Width);
		this.CardObject.transform.parent = base.transform;
		this.CardObject.transform.localPosition = Vector3.zero;
		if (this.Shadow != null)
		{
			// The shadow is 112% of the card width, centred horizontally and just below the card's
			// bottom edge.
			PositionHelper.AdjustSizePerserveAspect(this.Shadow.gameObject, this.CardObject.gameObject, Axis.X, 1.12f, new Axis[]
			{
				Axis.X,
				Axis.Y
			});
			PositionHelper.AdjustElement(this.Shadow.gameObject, PositionHelper.Center, this.CardObject.gameObject, new Vector3(0.5f, -0.02f, 0f), new Axis[]
			{
				Axis.X,
				Axis.Y
			});
		}
		if (this.Button != null)
		{
			this.Button.GenerateTouchbox(this.CardObject.GetComponent<Renderer>().bounds);
		}
	}

	/// <summary>
	/// Returns the card taken by PopCard in DoInitialize.
	/// </summary>
	protected override void DoClear()
	{
		CardManager.Instance.PushCard(this.CardObject);
	}

	/// <summary>
	/// Runs once per element; isInitialized guards against adding the button component again.
	/// </summary>
	private void Initialize(SimpleCardElement.LogicData cardData)
	{
		if (cardData.ShadowPrefab != null)
		{
			this.Shadow = ((GameObject)UnityEngine.Object.Instantiate(cardData.ShadowPrefab.gameObject)).GetComponent<tk2dSprite>();
			this.Shadow.transform.parent = base.transform;
			this.Shadow.gameObject.SetActive(true);
		}
		this.Button = base.gameObject.AddComponent<ProcedurallyAnimatedButton>();
		this.Button.IsTransparent = true;
		this.isInitialized = true;
	}
}
