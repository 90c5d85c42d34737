/*
 * Tests the notification banner. The helper builds a menu camera registered on a MainMenuManager,
 * a notification camera that carries the manager, and a banner whose children have the names the
 * manager binds. The test queues two notifications, then steps frames and reads the banner's
 * height and text. The first request shows its text at once. The second waits until the first
 * banner has slid back.
 */
using UnityEngine;
using Xunit;

public class NotificationTests : SceneTest
{
    /// <summary>
    /// A banner under its camera, with the children NotificationManagment binds by name.
    /// </summary>
    private static NotificationManagment CreateManager(out GameObject banner)
    {
        Camera menuCamera = new GameObject("MenuCamera", typeof(Camera)).GetComponent<Camera>();
        // The MainMenuManager object exists and holds the menu camera before the notification
        // manager is initialised.
        new GameObject("MainMenuManager", typeof(MainMenuManager)).GetComponent<MainMenuManager>().MenuCamera = menuCamera;
        NotificationManagment manager = new GameObject("NotificationCamera", typeof(Camera), typeof(NotificationManagment)).GetComponent<NotificationManagment>();
        banner = new GameObject("Notification");
        tk2dSprite border = new GameObject("BottomBorder", typeof(tk2dSprite)).GetComponent<tk2dSprite>();
        // The border is given a 10 by 0.5 size and built, so it has real dimensions when the
        // manager measures the banner.
        border.dimensions = new Vector2(10f, 0.5f);
        border.Build();
        border.transform.parent = banner.transform;
        new GameObject("Dot", typeof(tk2dSprite), typeof(PulsingCounter)).transform.parent = banner.transform;
        new GameObject("Text", typeof(TextMeshWrapper)).transform.parent = banner.transform;
        new GameObject("notiGradientL", typeof(GradientPlane)).transform.parent = banner.transform;
        new GameObject("notiGradientR", typeof(GradientPlane)).transform.parent = banner.transform;
        new GameObject("BlackPlane", typeof(tk2dSprite)).transform.parent = banner.transform;
        // init runs first; initializeManager then receives the banner and looks up its children.
        manager.init();
        manager.initializeManager(banner);
        return manager;
    }

    [Fact]
    public void ABannerSlidesDownWithItsTextStaysItsTimeThenSlidesBackAndTheNextOneFollows()
    {
        NotificationManagment manager = CreateManager(out GameObject banner);
        Transform dot = banner.transform.Find("Dot");
        Vector3 dotScale = dot.localScale;
        TextMesh text = banner.transform.Find("Text").GetComponent<TextMesh>();

        manager.requestNotification(1f, "Hello");
        manager.requestNotification(1f, "World");
        // Read right after the requests, before any frame, this is the top (hidden) position that
        // the later checks compare against.
        float top = banner.transform.position.y;
        Assert.Equal("Hello", text.text);

        // The slide down takes 0.5 s (15 frames); the banner then stays 1 s.
        Engine.Frames(20);
        Assert.Empty(Engine.Exceptions);
        // At 30 frames a second, 20 frames is about 0.67 s, past the 0.5 s slide, so the banner
        // must be more than 0.3 below the top.
        float shown = banner.transform.position.y;
        Assert.True(shown < top - 0.3f, "banner at " + shown + ", top " + top);
        Engine.Frames(20);
        // Forty frames is about 1.33 s, still inside the stay that ends at about 1.5 s, so the
        // height matches to 3 decimals.
        Assert.Equal(shown, banner.transform.position.y, 3);

        // Slid back (0.3 s), then the queued banner comes down and goes the same way.
        Engine.Frames(20);
        // At 60 frames (2 s) the first banner has gone back up at about 1.8 s, and the queued text
        // is now shown.
        Assert.Equal("World", text.text);
        Engine.Frames(20);
        Assert.True(banner.transform.position.y < top - 0.3f);
        Engine.Frames(60);
        Assert.Empty(Engine.Exceptions);
        // After 140 frames (about 4.7 s) the second banner has also done its 0.5 s down, 1 s stay
        // and 0.3 s up, so it is back at the top and the dot's scale is back to its first value.
        Assert.Equal(top, banner.transform.position.y, 3);
        Assert.Equal(dotScale, dot.localScale);
    }
}
