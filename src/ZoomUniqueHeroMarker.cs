/*
 * Builds a marker on an emblem showing an owner's avatar, their nick and the Interface sheet's
 * HallOfFame text, backed by four dark circular shadows. SetUpAvatar creates the avatar and
 * shadows on its first call and reuses them afterwards, then sizes and places everything. With a
 * card object, the marker is scaled to the card, anchored on it and shown. Without one, it is
 * scaled to the menu camera, positioned on screen and left fully transparent, with the top shadow
 * hidden.
 */
using UnityEngine;

public class ZoomUniqueHeroMarker : MonoBehaviour
{
    public GameObject Enblem;
    public tk2dSprite EnblemLeft;
    public tk2dSprite EnblemRight;

    public TextMeshWrapper OwnerNick;
    public TextMeshWrapper OverEnblemText;

    GameObject ShadowTop;
    GameObject ShadowCenter;
    GameObject ShadowCenter2;
    GameObject ShadowBottom;
    AvatarPart OwnerAvatar;

    /// <summary>
    /// Nick text size used when the marker is placed on a card; without a card the nick uses 3.
    /// </summary>
    float charSizeOwnerName = 2.11f;

    float charSizeTitle { get { return ConvertHelper.LerpBetween(1.875f, 1.665f, ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }

    public void SetUpAvatar(User user, GameObject cardObj = null)
    {
        gameObject.SetActive(true);
       
        
        Enblem.transform.localPosition = new Vector3(0, 0, -0.1f);
        
        // The avatar and the four shadows are created together on the first call only and reused
        // after that; OwnerAvatar alone decides whether they exist.
        if (OwnerAvatar == null)
        {
            OwnerAvatar = AvatarPart.CreateAvatarPart(
                false,
                false,
                1.70f,
                false,
                AvatarPartBar.ContentType.Nick,
                AvatarPartBar.ContentType.VirtualGoods);

            OwnerAvatar.name = "OwnerAvatar";

            ShadowTop = CreateCircle();
            ShadowCenter = CreateCircle();
            ShadowCenter2 = CreateCircle();
            ShadowBottom = CreateCircle();
        }

        // The avatar is re-parented to Enblem on every call and set slightly off its centre in Y
        // and Z.
        OwnerAvatar.transform.parent = Enblem.transform;
        OwnerAvatar.transform.localPosition = Vector3.zero.getWithYZ(0.01f, -0.01f);
        
        OwnerAvatar.SetUser(user);
        
        if (cardObj != null)
        {
            // Card layout: the avatar width is 0.314 of the card width, and each emblem half is
            // 0.1677 of it.
            OwnerAvatar.Width = PositionHelper.GetSize(cardObj).x * 0.314f;
            PositionHelper.AdjustSizePerserveAspect(EnblemLeft.gameObject, cardObj, Axis.X, 0.1677f, Axis.X, Axis.Y);
            PositionHelper.AdjustSizePerserveAspect(EnblemRight.gameObject, cardObj, Axis.X, 0.1677f, Axis.X, Axis.Y);
            
        }
        else
        {
            // Camera layout: the avatar width is 0.24 of the camera width, and each emblem half is
            // 0.24 × 0.527 ≈ 0.126 of it.
            float scalingFactor = 0.24f;
            OwnerAvatar.Width = PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x * scalingFactor;
            PositionHelper.AdjustSizePerserveAspect(EnblemLeft.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, scalingFactor * 0.527f, Axis.X, Axis.Y);
            PositionHelper.AdjustSizePerserveAspect(EnblemRight.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, scalingFactor * 0.527f, Axis.X, Axis.Y);
        }

        // Text sizes follow the same split: 3 and 2 without a card, charSizeOwnerName and
        // charSizeTitle with one.
        OwnerNick.ScreenCharacterSize = cardObj == null ? 3f : charSizeOwnerName;
        OverEnblemText.ScreenCharacterSize = cardObj == null ? 2f : charSizeTitle;
        OverEnblemText.Text = LanguageManager.Instance.Text[Sheet.Interface, (int)Interface.HallOfFame];
        
        OwnerNick.Text = user.Nick;


        // Both texts are aligned to EnblemLeft, the nick by its top edge at 0.04 of its height and
        // the title by its bottom edge at 0.96. Both are then set to world z -0.1, since the
        // alignment moves only X and Y.
        PositionHelper.AdjustElement(OwnerNick.gameObject, PositionHelper.Top, EnblemLeft.gameObject, new Vector3(1, 0.04f), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(OverEnblemText.gameObject, PositionHelper.Bottom, EnblemLeft.gameObject, new Vector3(1, 0.96f), Axis.X, Axis.Y);

        OwnerNick.transform.position = OwnerNick.transform.position.getWithZ(-0.1f);
        OverEnblemText.transform.position = OverEnblemText.transform.position.getWithZ(-0.1f);

        // The shadows are sized before they are centred. The two centre shadows are 2.1 × 1.32 of
        // EnblemLeft and placed at 0.6 and 0.4 of its height; the top and bottom shadows are sized
        // around the nick and the title.
        PositionHelper.AdjustSize(ShadowCenter, EnblemLeft.gameObject, new Vector3(2.1f, 1.32f, 1), Axis.X, Axis.Y);
        PositionHelper.AdjustSize(ShadowCenter2, EnblemLeft.gameObject, new Vector3(2.1f, 1.32f, 1), Axis.X, Axis.Y);
        PositionHelper.AdjustSize(ShadowTop, OwnerNick.gameObject, new Vector3(1.2f, 1.10f, 1), Axis.X, Axis.Y);
        PositionHelper.AdjustSize(ShadowBottom, OverEnblemText.gameObject, new Vector3(1.2f, 1.07f, 1), Axis.X, Axis.Y);

        PositionHelper.AdjustElement(ShadowCenter, PositionHelper.Center, EnblemLeft.gameObject, new Vector3(1, 0.6f), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(ShadowCenter2, PositionHelper.Center, EnblemLeft.gameObject, new Vector3(1, 0.4f), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(ShadowTop, PositionHelper.Center, OwnerNick.gameObject, new Vector3(0.5f, 0.6f), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(ShadowBottom, PositionHelper.Center, OverEnblemText.gameObject, new Vector3(0.5f, 0.4f), Axis.X, Axis.Y);


        if (cardObj != null)
        {
            // Moves the marker's own centre, using unit size, to the normalised point x -0.071 and
            // a y picked by LerpBetween within the card's bounds.
            PositionHelper.AdjustElement(
                gameObject,
                new Vector3(0.5f, 0.5f, 0.5f),//centerNormalizedRatio
                new PositionHelper.GetSizeDelegate(PositionHelper.GetUnitSize),
                new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromPosition),
                cardObj,
                new Vector3(-0.071f, ConvertHelper.LerpBetween(0.848f, 0.830f, ConvertHelper.ar3_4, ConvertHelper.ar9_16), 0.5f),//targetNormalizedPosition
                new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds),
                new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds),
                new PositionHelper.MoveDelegate(PositionHelper.Move),
                Axis.X,
                Axis.Y);
            GameObjectHelper.SetVisibilityRecursively(gameObject, 1.0f);
        }
        else
        {
            // Without a card everything starts fully transparent and the top shadow's renderer is
            // switched off. The marker is then placed using Enblem's size and bounds centre as its
            // own, at (0.2, 0.7) of the camera view.
            GameObjectHelper.SetVisibilityRecursively(gameObject, 0.0f);

            ShadowTop.GetComponent<Renderer>().enabled = false;

            PositionHelper.AdjustElement(gameObject, new Vector3(0.5f, 0.5f, 0.5f), delegate(GameObject gameObject2)
            {
                return PositionHelper.GetSize(Enblem);
            },
            delegate(GameObject gameObject2)
            {
                return PositionHelper.GetCenterFromBounds(Enblem);
            }
            , MainMenuManager.Instance.MenuCamera.gameObject, new Vector3(0.2f, 0.7f, 0.5f), PositionHelper.GetSizeFromCamera, PositionHelper.GetCenterFromBounds,
                PositionHelper.Move, Axis.X, Axis.Y);
        }
    }

    GameObject CreateCircle()
    {
        // Because the vertex colours are written to sharedMesh, any object sharing that mesh gets
        // them too.
        GameObject circle = PrimitiveCreator.CreateCircle(0, 360);
        Mesh mesh = circle.GetComponent<MeshFilter>().sharedMesh;
        Color[] colors = new Color[mesh.vertices.Length];

        colors[0] = new Color(0, 0, 1, 1f);
        for (int i = 1; i < colors.Length; ++i)
        {
            colors[i] = new Color(0, 0, 0, 0);
        }

        mesh.colors = colors;

        // Each circle is parented to Enblem at local z 0.02, tinted opaque black through
        // ColorHelper and put on the Menu layer.
        circle.transform.parent = Enblem.transform;
        circle.transform.localPosition = new Vector3(0, 0, 0.02f);
        
        ColorHelper.SetColor(circle, new Color(0, 0, 0, 1f));

        circle.gameObject.layer = LayerMask.NameToLayer("Menu");

        

        return circle;
    }
}
