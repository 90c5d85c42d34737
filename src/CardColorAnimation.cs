/*
 * Pulses a card back's flash shader by moving its _Percent value between two bounds each frame.
 * StartAnim swaps in the flash shader and picks a colour, and Update ping-pongs the value while
 * anim is set. StopAnim either winds the pulse down and restores the default shader and colour
 * after 0.3 s, or restores them at once; both stop paths then destroy this component.
 */
using System;
using UnityEngine;

public class CardColorAnimation : MonoBehaviour
{
    private Card card;
    private CardColorAnimation.AnimState state;
    private bool anim;
    private bool end;
    private Color defaultColor;
    private float percent;
    private float max;
    private float min;
    private float speed = 0.25f;
    private string animShader = "Tequila/CardsFlash";
    private string defaultShader = "Tequila/CardsNormal";
    private Color fireColor = new Color(1f, 0f, 0f, 1f);
    private Color waterColor = new Color(0f, 0.5725491f, 0.9764706f, 1f);
    private Color earthColor = new Color(0f, 0.7725491f, 0.1019608f, 1f);
    private Color ashColor = new Color(0.9960784f, 1f, 0.7372549f, 1f);

    /// <summary>
    /// The pulse runs from 0.3 to 0.5. At speed 0.25 per second, one half-swing takes 0.2 / 0.25 =
    /// 0.8 s.
    /// </summary>
    public CardColorAnimation()
	{
        this.max = 0.5f;
        this.min = 0.3f;
    }
    
	public void Update()
    {
        // Reaching a bound clamps the value and flips the direction. Once end is set, reaching a
        // bound also clears anim, which stops further updates.
        if (this.anim)
        {
            if (this.state == AnimState.Up)
            {
                this.percent += Time.deltaTime * this.speed;
                if (this.percent > this.max)
                {
                    if (this.end)
                    {
                        this.anim = false;
                    }
                    this.percent = this.max;
                    this.state = AnimState.Down;
                }
            }
            if (this.state == AnimState.Down)
            {
                this.percent -= Time.deltaTime * this.speed;
                if (this.percent < this.min)
                {
                    if (this.end)
                    {
                        this.anim = false;
                    }
                    this.percent = this.min;
                    this.state = AnimState.Up;
                }
            }
            // Runs on every animating frame, so card must already have been set by a StartAnim
            // call.
            this.card.BackObject.GetComponent<Renderer>().material.SetFloat("_Percent", this.percent);
        }
    }

    public void StartAnim()
    {
        this.card = base.transform.GetComponent<Card>();
        // defaultColor is saved only in this overload, and StopAnim() restores it.
        this.defaultColor = this.card.BackObject.GetColor();
        this.card.BackObject.GetComponent<Renderer>().material.shader = Shader.Find(this.animShader);
        // Queue 2999 draws the card back just before the transparent queues that start at 3000.
        this.card.BackObject.GetComponent<Renderer>().material.renderQueue = 2999;
        // Colour by element, as the fields stand: Earth gets ashColor, Fire fireColor, Water
        // waterColor, Wood earthColor. Any other element keeps the back's current colour.
        if (this.card.Data.Element == CardElement.Earth)
        {
            this.card.BackObject.SetColor(this.ashColor);
        }
        if (this.card.Data.Element == CardElement.Fire)
        {
            this.card.BackObject.SetColor(this.fireColor);
        }
        if (this.card.Data.Element == CardElement.Water)
        {
            this.card.BackObject.SetColor(this.waterColor);
        }
        if (this.card.Data.Element == CardElement.Wood)
        {
            this.card.BackObject.SetColor(this.earthColor);
        }
        this.state = AnimState.Up;
        this.anim = true;
    }

    public void StartAnim(Color color)
    {
        this.card = base.transform.GetComponent<Card>();
        this.card.BackObject.GetComponent<Renderer>().material.shader = Shader.Find(this.animShader);
        this.card.BackObject.GetComponent<Renderer>().material.renderQueue = 2999;
        this.card.BackObject.SetColor(color);
        this.state = AnimState.Up;
        this.anim = true;
    }

    /// <summary>
    /// Winds the pulse down: min drops to 0 and speed triples from 0.25 to 0.75 per second, so the
    /// pulse falls toward 0. The 0.3 s task then restores the default shader and colour and removes
    /// this component.
    /// </summary>
    public void StopAnim()
    {
        this.min = 0f;
        this.state = AnimState.Down;
        this.end = true;
        this.speed *= 3f;
        Scheduler.Instance.AddTask(0.3f, delegate
        {
            this.anim = false;
            this.card.BackObject.GetComponent<Renderer>().material.shader = Shader.Find(this.defaultShader);
            this.card.BackObject.SetColor(this.defaultColor);
            UnityEngine.Object.Destroy(base.gameObject.GetComponent<CardColorAnimation>());
        });
    }

    /// <summary>
    /// Stops at once with a caller-given colour. It needs an earlier StartAnim so that card is set.
    /// </summary>
    public void StopAnim(Color color)
    {
        this.anim = false;
        this.card.BackObject.GetComponent<Renderer>().material.shader = Shader.Find(this.defaultShader);
        this.card.BackObject.SetColor(color);
        UnityEngine.Object.Destroy(base.gameObject.GetComponent<CardColorAnimation>());
    }
    
	private enum AnimState
    {
        Up,
        Down
    }
}
