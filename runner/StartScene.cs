using UnityEngine;

/// <summary>
/// The host's part of the first scene: the objects that the game's code finds there by name or type, each with its
/// component, created in the scene's order. Their Awake calls start the game (ApplicationInitializer).
/// </summary>
public static class StartScene
{
    public static void Create()
    {
        var bundle = new GameObject("LocalAssetBundle");
        bundle.SetActive(false);
        bundle.AddComponent<LocalAssetBundle>().BundleName = "main";
        bundle.SetActive(true);

        new GameObject("AssetQualityManager", typeof(AssetQualityInitializer), typeof(AssetQualityManager));

        Camera menuCamera = Camera("MenuCamera", 10);
        // The Game layer is drawn by the 3D cameras of the screens that have one (the tutorial book's Camera3D).
        menuCamera.cullingMask = ~LayerMask.GetMask("Game");
        new GameObject("MainMenuManager", typeof(MainMenuManager)).GetComponent<MainMenuManager>().MenuCamera = menuCamera;
        new GameObject("InputManager", typeof(InputManager));

        new GameObject("DynamicAssetsManager", typeof(DynamicAssetsManager));

        Camera backgroundCamera = Camera("BackgroundCamera", 0);
        new GameObject("BackgroundManager", typeof(BackgroundManager)).GetComponent<BackgroundManager>().BackgroundCamera = backgroundCamera;

        new GameObject("AvatarManager", typeof(AvatarManager));
        new GameObject("SkillImageManager", typeof(SkillImageManager));
        new GameObject("CardImageManager", typeof(CardImageManager));

        new GameObject("ApplicationInitializer", typeof(ApplicationInitializer));
        new GameObject("StartMenu", typeof(StartMenu));
        new GameObject("SFSAPIBundleDownloader", typeof(SFSAPIBundleDownloader));
        new GameObject("SwrveComponent", typeof(SwrveComponent));
        new GameObject("BackgroundMusic", typeof(BackgroundMusic));
    }

    private static Camera Camera(string name, float depth)
    {
        Camera camera = new GameObject(name, typeof(Camera)).GetComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5f;
        camera.depth = depth;
        camera.transform.position = new Vector3(0f, 0f, -10f);
        return camera;
    }
}
