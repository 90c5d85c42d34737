/*
 * Builds a fanned stack of up to eight copies of one pack picture, each cropped to its top slice,
 * each narrower than the one before it and shifted left. Initialize must run first. It caps the
 * count, takes planes from a pool, sets up one shared material, and then sizes and places the
 * planes. SetBottomPosition then moves the finished stack. The data, texture, count and width
 * stored by Initialize are read by every later step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoosterShopElementImage : MonoBehaviour
{
    public GameObject ImagePrefab;

    private List<GameObject> planes = new List<GameObject>();
    private AbstractPool<GameObject> pool;
    private int count;
    private Material material;
    private Texture texture;
    private float width;
    private BoosterShopElement.DataType data;

    private float VisibleHeightPercent
    {
        get
        {
            // Limited boosters show a larger slice of the picture. Each branch takes the
            // LerpBetween result of two fractions, keyed to the 3:4 and 9:16 ratios.
            return this.data.Data.LimitedBooster
                ? ConvertHelper.LerpBetween(0.68f, 0.63f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16)
                : ConvertHelper.LerpBetween(0.67f, 0.56f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private float ResizeFactorForMinImages
    {
        get
        {
            return 0.92f;
        }
    }

    private float ResizeFactorForMaxImages
    {
        get
        {
            return 0.95f;
        }
    }

    private float ShiftFactorForMinImages
    {
        get
        {
            return 0.10f;
        }
    }

    private float ShiftFactorForMaxImages
    {
        get
        {
            return 0.02f;
        }
    }

    private int MaxImagesCount
    {
        get
        {
            return 8;
        }
    }

    public void Initialize(BoosterShopElement.DataType data, Texture2D texture, int count, float width)
    {
        // At least one plane is needed, because the material setup and the bottom alignment read
        // planes[0].
        count = Math.Min(count, this.MaxImagesCount);
        this.data = data;
        this.texture = texture;
        this.count = count;
        this.width = width;
        if (this.pool == null)
        {
            this.pool = new PrefabPool(this.ImagePrefab, this.transform, this.transform);
        }

        PoolHelper.ResizeListWithPool(ref this.planes, this.pool, count);
        if (this.material == null)
        {
            // The material comes from the first plane's renderer only once and is reused when
            // Initialize is called again.
            this.CreateMaterial();
        }

        this.AttachTextureToPlanes();
        this.ResizeAndEmplacePlanes();
    }

    public void SetBottomPosition(Vector3 position)
    {
        // The first plane's bottom is moved to the target height. After that, the whole stack's
        // bounds are centred on X and Z.
        this.transform.position += PositionHelper.GetAdjustElement(this.planes[0], PositionHelper.Bottom, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, this.gameObject, PositionHelper.Center, (o) => Vector3.zero, (o) => position, Axis.Y);
        PositionHelper.AdjustElement(this.gameObject, PositionHelper.Center, PositionHelper.GetCompoundSize, PositionHelper.GetCompoundCenter, this.gameObject, PositionHelper.Center, (o) => Vector3.zero, (o) => position, PositionHelper.Move, Axis.X, Axis.Z);
    }

    private void CreateMaterial()
    {
        this.material = this.planes[0].GetComponent<Renderer>().material;
    }

    private void AttachTextureToPlanes()
    {
        this.material.mainTexture = this.texture;
        // With a fraction of 0.67, the offset is 0.33 and the scale is 0.67. The planes then show
        // UV rows 0.33 to 1.0, which is the top 67% of the picture.
        this.material.mainTextureOffset = new Vector2(0.0f, 1 - this.VisibleHeightPercent);
        this.material.mainTextureScale = new Vector2(1.0f, this.VisibleHeightPercent);
        for (int i = 0; i < this.count; ++i)
        {
            Renderer renderer = this.planes[i].GetComponent<Renderer>();
            // All planes share this single material, so the texture and crop are set up once for
            // every plane.
            renderer.material = this.material;
        }
    }

    private void ResizeAndEmplacePlanes()
    {
        float aspect = (float)this.texture.height / (float)this.texture.width;
        float currentWidth = 1.0f;
        float factor = this.GetCurrentFactor();
        float shiftFactor = this.GetCurrentShiftFactor();
        for (int i = 0; i < this.count; ++i)
        {
            Transform plane = this.planes[i].transform;
            // Scaling Y by the picture's aspect and the visible fraction gives the plane the
            // proportions of the cropped slice before its width is fixed.
            plane.localScale = new Vector3(1.0f, 1.0f * aspect * this.VisibleHeightPercent, 1.0f);
            PositionHelper.AdjustSizePerserveAspect(this.planes[i], PositionHelper.GetSizeFromBounds, this.planes[i], PositionHelper.GetUnitSize, Axis.X, currentWidth * this.width, PositionHelper.Resize, Axis.X, Axis.Y);
            // Resetting the position makes the first plane sit at the parent origin. Later planes
            // are aligned from there.
            plane.localPosition = Vector3.zero;
            if (i != 0)
            {
                PositionHelper.AdjustElement(this.planes[i], PositionHelper.LeftBottom, this.planes[i - 1], PositionHelper.LeftBottom, Axis.X, Axis.Y);
                // The shift is a fraction of the previous plane's width, which makes the fan
                // spacing follow the shrinking sizes.
                plane.position += shiftFactor * PositionHelper.GetSize(this.planes[i - 1]).x * Vector3.left;
            }

            // With eight planes and a factor of 0.95, the widths run 1, 0.95, 0.9025 and so on,
            // times the given width.
            currentWidth *= factor;
        }
    }

    private float GetCurrentFactor()
    {
        // Two planes give a blend of 0 and eight give 1. Five planes give 0.5, for a resize factor
        // of 0.935 and a shift of 0.06. Mathf.Lerp clamps the blend, so a single plane uses the
        // minimum values.
        float blend = ((float)this.count - 2.0f) / ((float)this.MaxImagesCount - 2.0f);
        return Mathf.Lerp(this.ResizeFactorForMinImages, this.ResizeFactorForMaxImages, blend);
    }

    private float GetCurrentShiftFactor()
    {
        float blend = ((float)this.count - 2.0f) / ((float)this.MaxImagesCount - 2.0f);
        return Mathf.Lerp(this.ShiftFactorForMinImages, this.ShiftFactorForMaxImages, blend);
    }
}
