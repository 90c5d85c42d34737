/*
 * Makes a card back pulse by switching its material to a flash shader and moving the shader's
 * _Percent value up and down every frame. StartAnim picks the card and a tint, taken either from
 * the card's element or from a given colour. Update then bounces _Percent between min and max.
 * Either StopAnim method restores the normal shader and a colour, then removes the component.
 * StartAnim must run before either StopAnim, since both use card.
 */
using UnityEngine;

public class CardColorAnimation : MonoBehaviour
{   
    enum AnimState { Up = 0, Down = 1 };

    string animShader = "Tequila/CardsFlash";
    string defaultShader = "Tequila/CardsNormal";
    Card card;
    AnimState state;
    bool anim;
    bool end;

    /// <summary>
    /// percent moves by speed per second; at 0.25, one sweep from min 0.3 to max 0.5 takes 0.8 s.
    /// </summary>
    float speed = 0.25f;
    float percent;

    Color defaultColor;

    float max = 0.5f;
    float min = 0.3f;

    Color fireColor = new Color(1f, 0f, 0f, 1f);
    Color waterColor = new Color(0f, 0.57254904508590698f, 0.9764705896377563f, 1f);
    Color earthColor = new Color(0f, 0.77254903316497803f, 0.10196078568696976f, 1f);
    Color ashColor = new Color(0.99607843160629273f, 1f, 0.73725491762161255f, 1f);

    /// <summary>
    /// The Up and Down checks are not exclusive: in the frame where Up clamps at max, the Down
    /// block also runs and lowers percent again. Once end is set, anim turns off at the next clamp.
    /// </summary>
    public void Update()
    {
        if (anim)
        {
            if (state == AnimState.Up)
            {
                percent += Time.deltaTime * speed;
                if (percent > max)
                {
                    if(end){
                        anim = false;
                    }
                    percent = max;
                    state = AnimState.Down;
                }
            }
            if (state == AnimState.Down)
            {
                percent -= Time.deltaTime * speed;
                if (percent < min)
                {
                    if (end)
                    {
                        anim = false;
                    }
                    percent = min;
                    state = AnimState.Up;
                }
            }
            card.BackObject.GetComponent<Renderer>().material.SetFloat("_Percent", percent);
        }
    }

    public void StartAnim()
    {
        card = transform.GetComponent<Card>();
        // The original colour is saved only here, so StopAnim() can restore it. StartAnim(Color)
        // leaves it unset and pairs with StopAnim(Color).
        defaultColor = ColorHelper.GetColor(card.BackObject);

        card.BackObject.GetComponent<Renderer>().material.shader = Shader.Find(animShader);
        card.BackObject.GetComponent<Renderer>().material.renderQueue = 2999;


        // Wood uses the green earthColor; any other element keeps the current colour.
        if (card.Data.Element == CardElement.Ash)
        {
            ColorHelper.SetColor(card.BackObject, ashColor);
        }

        if (card.Data.Element == CardElement.Fire)
        {
            ColorHelper.SetColor(card.BackObject, fireColor);
        }

        if (card.Data.Element == CardElement.Water)
        {
            ColorHelper.SetColor(card.BackObject, waterColor);
        }

        if (card.Data.Element == CardElement.Wood)
        {
            ColorHelper.SetColor(card.BackObject, earthColor);
        }

        state = AnimState.Up;
        anim = true;
    }

    public void StartAnim(Color color)
    {
        card = transform.GetComponent<Card>();

        card.BackObject.GetComponent<Renderer>().material.shader = Shader.Find(animShader);
        card.BackObject.GetComponent<Renderer>().material.renderQueue = 2999;

        ColorHelper.SetColor(card.BackObject, color);

        state = AnimState.Up;
        anim = true;
    }

    /// <summary>
    /// Lets the pulse fall toward 0 at triple speed, then after 0.3 s restores the normal shader
    /// and saved colour and destroys this component. At 0.75 per second, a pulse at 0.5 needs about
    /// 0.67 s to reach 0, so the scheduled task can end the animation before then.
    /// </summary>
    public void StopAnim()
    {
        min = 0f;
        state = AnimState.Down;
        end = true;
        speed = speed*3;
        Scheduler.Instance.AddTask(0.3f, delegate()
        {
            anim = false;
            card.BackObject.GetComponent<Renderer>().material.shader = Shader.Find(defaultShader);
            ColorHelper.SetColor(card.BackObject, defaultColor);
            Destroy(gameObject.GetComponent<CardColorAnimation>());
        });
    }

    public void StopAnim(Color color)
    {
        anim = false;
        card.BackObject.GetComponent<Renderer>().material.shader = Shader.Find(defaultShader);
        ColorHelper.SetColor(card.BackObject, color);
        Destroy(gameObject.GetComponent<CardColorAnimation>());
    }
}
