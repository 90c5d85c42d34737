/*
 * Overridable policy for AssetQualityManager: the common source is Resources folder Common,
 * startup tries Low, a failed quality steps to EnumHelper.GetPreviousValue, and total failure does
 * nothing.
 */
using UnityEngine;

public class AssetQualityInitializer : MonoBehaviour
{
    public virtual AssetQualitySource GetCommonSource()
    {
        return new AssetQualityDirectory("Common");
    }

    public virtual AssetQuality GetInitialQuality()
    {
        return AssetQuality.Low;
    }
    
    public virtual AssetQuality GetOtherQualityWhenInitializeFailed(AssetQuality wrongQuality)
    {
        return EnumHelper.GetPreviousValue(wrongQuality);
    }

    public virtual void OnAllQualitiesInitializeFailed()
    {
    }
}
