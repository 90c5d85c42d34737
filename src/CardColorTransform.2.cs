/*
 * Moves a renderer material's colour linearly to a target over a fixed time. DoActivate picks the
 * renderer, from the object or its parent, and derives a per-second colour velocity. DoTransform
 * then steps the colour each frame and returns true when done, or at once when there is no
 * material.
 */
using ST;
using UnityEngine;

public class CardColorTransform : ITransform
{
    Color target;
    float time;
    Color velocity;
    Material material;
    bool useParent;

    public CardColorTransform(Color target, float time, bool useParent, bool sprite = true)
    {
        this.target = target;
        this.time = time;
        this.useParent = useParent;
    }
    
    protected override bool DoTransform(GameObject obj, float dt)
    {
        // dt is clamped to the remaining time. Example: from black to white in 0.5 s the velocity
        // is 2 per channel, so a 0.1 s frame adds 0.2, and the exact target is set when time
        // reaches 0. Durations of 0.05 s or less get zero velocity and jump to the target when
        // they run out.
        dt = Mathf.Min(dt, time);
        Color endValue = Color.black;

        if (material != null)
        {
            endValue = material.color;
        }
        else
        {
            return true;
        }

        endValue += velocity * dt;

        time -= dt;
        if (time <= 0.0f)
        {
            SetColor(target);
            return true;
        }

        SetColor(endValue);
        return false;
    }

    protected override void DoActivate(GameObject obj)
    {
        if (useParent)
        {
            // useParent requires the object to have a parent.
            obj = obj.transform.parent.gameObject;
        }

        material = obj.GetComponent<Renderer>().material;

        if (material != null)
        {
            if (Mathf.Abs(time) > 0.05f)
            {
                velocity = (target - material.color) / time;
            }
            else
            {
                velocity = Color.black;
            }
        }
    }

    private void SetColor(Color color)
    {
        if (material != null)
        {
            material.color = color;
        }
    }
}
