using UnityEngine;

public class HelpEntry
{
    public int page;
    public string text;
    public Vector3 textPosition;
    public Vector3 arrowPosition;
    public Cutout cutout;
    public Quaternion arrowRotation;
    public Vector3 arrowScale;
    public float textMaxWidth;
    public HelpEntry(int page, string text, Vector3 textPosition, Vector3 arrowPosition, Cutout cutout)
    {
        this.page = page;
        this.text = text;
        this.textPosition = textPosition;
        this.arrowPosition = arrowPosition;
        this.cutout = cutout;
        this.arrowScale = Vector3.one; // We initialize this entry to the value of none.
        this.arrowRotation = Quaternion.identity; // We initialize this entry to the value of none.
        this.textMaxWidth = 1; // We initialize this entry to the value of none.
    }

    /// <summary>
    /// Setters return this so calls can chain after the constructor; rotation is about Z only, in
    /// degrees.
    /// </summary>
    public HelpEntry SetArrowRotation(float z)
    {
        arrowRotation = Quaternion.Euler(0,0,z);
        return this;
    }

    /// <summary>
    /// Z scale stays 1, so only the flat X and Y size changes.
    /// </summary>
    public HelpEntry SetArrowScale(float x, float y)
    {
        this.arrowScale = new Vector3(x, y, 1);
        return this;
    }

    /// <summary>
    /// Uniform variant: a factor of 2 gives (2, 2, 1).
    /// </summary>
    public HelpEntry SetArrowScale(float scaleFactor)
    {
        this.arrowScale = new Vector3(scaleFactor, scaleFactor, 1);
        return this;
    }

    public HelpEntry SetMaxTextWidth(float screenRelativeSize)
    {
        this.textMaxWidth = screenRelativeSize;
        return this;
    }
}
