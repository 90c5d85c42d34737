/*
 * A card slot that holds one card and shows a marker sprite that fades in on hover and pulses in
 * saturation. Awake sets up the marker shader and a child circle. Update advances a blink clock
 * whose value drives both the marker saturation and the circle's alpha. OnMarker fades the
 * marker's alpha, which also scales the circle's visibility. MoveCardToSlot parents a card here
 * and animates it into place, and on destroy any attached card is handed back to CardManager.
 */
using UnityEngine;

public class FUF_BookSlot : MonoBehaviour {

    private ActionDelegate cancelHoverAnimation;

    private float blinkTime;
    private PeriodicFunction blinkFunction;
    private GameObject markeCircle;

    public CardSlotSelection SelectionGlow;
    public tk2dSprite Marker;

    public Card AttachedCard;

    public GameObject PutParticleParent;

    private Vector3 PutCardScale {
        get {
            return new Vector3(1.113455f, 1.465939f, 1.299885f);
        }
    }

    public void Awake() {
        InitMarker();
    }

    public void Update() {
        UpdateBlink();
    }

    public void OnDestroy() {
        if (AttachedCard != null) {
            Destroy(AttachedCard.GetComponent<Collider>());
            CardManager.Instance.PushCard(AttachedCard);
        }
    }

    public void OnMarker(bool hover) {
        AnimateMarker(hover);
    }

    public void MoveCardToSlot(Card card, ActionDelegate onFinish) {
        card.transform.parent = transform;
        // The card lands just in front of the slot (local z -0.01). The t*t easing starts slow and
        // speeds up. onFinish may be null.
        TransformManagerHelper.AnimateTransformTo(card.gameObject, new Vector3(0f, 0f, -0.01f), Quaternion.identity, PutCardScale, 0.5f, true, true, true, true, delegate (float t) {
            return t * t;
        }, delegate () {
            if (onFinish != null) {
                onFinish();
            }
        });
    }

    private void InitMarker() {
        Marker.GetComponent<Renderer>().material.shader = Shader.Find("Tequila/InvertSaturationColorize");
        // The marker starts fully transparent, so the circle, whose alpha is scaled by the
        // marker's, is hidden until the first hover.
        ColorHelper.SetColor(Marker.gameObject, new Color(1f, 1f, 1f, 0f));

        blinkFunction = new PeriodicFunction(0f, 6f, IntervalCompositedFunction.CreateLineSegmentFunction(new float[] {
            0f, 1f, 3f, 1f, 4.5f, 2f, 6f, 1f, 8f, 1f
        }));
        markeCircle = PrimitiveCreator.CreateAdvancedCircle(new Material(Shader.Find("Tequila/VertexColorizeCG")), 32, Color.white, new float[] { 1f }, new Color[] {
            new Color(1f, 1f, 1f, 0f)
        });
        markeCircle.layer = LayerMask.NameToLayer("Game");
        markeCircle.transform.parent = Marker.transform;
        markeCircle.transform.localScale = 0.74f * Vector3.one;
        markeCircle.transform.localPosition = new Vector3(0f, -0.11f, 0.03f);
    }

    private void UpdateBlink() {
        blinkTime += Time.deltaTime;
        float blinkValue = blinkFunction.GetValue(blinkTime);
        Marker.GetComponent<Renderer>().material.SetFloat("_SaturationFactor", blinkValue);
        // The circle's alpha is 0.7 × marker alpha × (blinkValue − 1). At blinkValue 1 the circle
        // is invisible; at 2 with a fully visible marker it reaches 0.7.
        ColorHelper.SetColor(markeCircle, new Color(1f, 1f, 1f, 0.7f * ColorHelper.GetColor(Marker.gameObject).a * (blinkValue - 1f)));
    }

    private void AnimateMarker(bool markerVisible) {
        // Stops any running fade so two tweens don't both write the marker's alpha.
        if (cancelHoverAnimation != null) {
            cancelHoverAnimation();
        }
        float fadeDuration = 0.3f;
        Color color = markerVisible ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0f);
        float alphaDistance = Mathf.Abs(color.a - ColorHelper.GetColor(Marker.gameObject).a);
        // The duration scales with the alpha still to cover. Reversing at alpha 0.5 toward 1 takes
        // 0.15 s, not the full 0.3 s.
        float time = alphaDistance * fadeDuration;
        cancelHoverAnimation = TransformManagerHelper.ColorTo(Marker.gameObject, color, time, delegate (float t) {
            return t;
        }, delegate () {
            return ColorHelper.GetColor(Marker.gameObject);
        }, delegate (Color c) {
            ColorHelper.SetColor(Marker.gameObject, c);
        }, null);
    }

}
