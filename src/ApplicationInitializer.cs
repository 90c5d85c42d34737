/*
 * Bootstraps the app's persistent scene objects when this component awakes. After
 * EarthcoreOptimize.Initialize and a global launch migration, Awake runs a fixed series of named
 * EarthcoreOptimize.Profile blocks in source order, each instantiating a prefab from a
 * DynamicAssetsManager asset group or wiring up a singleton. Some steps read singletons created
 * elsewhere, so MainMenuManager.Instance must already exist when the dialog and voice steps run.
 */
using UnityEngine;

public class ApplicationInitializer : MonoBehaviour
{
    public GameObject[] dialogBox = null;
    void Awake()
    {
        // Runs before any Profile call, since every following step is wrapped in
        // EarthcoreOptimize.Profile.
        EarthcoreOptimize.Initialize();

        SFSAPIBundleDownloader.GlobalLaunchMigration();

        EarthcoreOptimize.Profile("init/create/CardGraphicRepresentation", delegate
        {
            Instantiate(DynamicAssetsManager.Instance.Assets["CardGraphicRepresentation"].Load<GameObject>());
        });

        EarthcoreOptimize.Profile("init/create/Notification", delegate
        {
            InitNotifications();
        });

		EarthcoreOptimize.Profile("init/create/DialogWindows", delegate
		{
			InitDialogWindows();
		});

		EarthcoreOptimize.Profile("init/create/Background", delegate
		{
			InitBackground();
		});

        EarthcoreOptimize.Profile("init/create/Loading", delegate
        {
            InitLoading();
        });

        EarthcoreOptimize.Profile("init/create/PlayerBar", delegate
        {
             InitPlayerBar();
        });

        EarthcoreOptimize.Profile("init/create/Help", delegate
        {
            InitHelp();
        });

        EarthcoreOptimize.Profile("init/create/Alerts", delegate
        {
            InitAlerts();
        });

        EarthcoreOptimize.Profile("init/create/Voice", delegate
        {
            InitVoice();
        });

        EarthcoreOptimize.Profile("init/create/RemoteFiles", delegate
        {
            // The manager must be created first, because the next line hands
            // CardRemoteFiles.Manager to the sound manager; swapping the two lines would hand over
            // whatever Manager held before creation.
            CardRemoteFiles.CreateManager();
            AssetBundleSoundManager.Instance.RemoteManager = CardRemoteFiles.Manager;
        });
    }

    void InitBackground()
    {
        // Only runs when no BackgroundManager singleton exists yet, and then requires a scene
        // object named BackgroundManager that carries that component, on which init is called.
        if(BackgroundManager.Instance == null)
        {
            GameObject.Find("BackgroundManager").GetComponent<BackgroundManager>().init();
        }
    }

	void InitNotifications()
	{
		GameObject notificationCenter = Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("NotificationCenter"));
		// Renaming replaces the "(Clone)" suffix Unity appends on Instantiate with a fixed name;
		// the other Init methods do the same.
		notificationCenter.name = "NotificationCenter";
	}

	void InitHelp()
	{
		GameObject help = Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("HelpManager"));
		help.name = "HelpManager";
	}

    void InitAlerts()
    {
        GameObject alerts = Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("Alert"));
        alerts.name = "Alerts";
    }

    void InitVoice()
    {
        GameObject voice = Instantiate(DynamicAssetsManager.Instance.Assets["Voice"].Load<GameObject>()) as GameObject;
        voice.name = "Voice";

        // Depends on MainMenuManager.Instance already existing, because the menu camera becomes
        // the voice object's card camera.
        Voice.Instance.CardCamera = MainMenuManager.Instance.MenuCamera;
    }

	void InitDialogWindows()
	{
		// The shared list is created lazily; any existing entries are kept, and the four dialogs
		// are appended after them.
		if (MainMenuManager.Instance.dialogs == null)
		{
			MainMenuManager.Instance.dialogs = new System.Collections.Generic.List<DialogWindow>();
		}

		GameObject dialogContainerGO = Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("Dialog"));
		// The Dialog prefab's DialogWindow sits on its second child (index 1). The list then ends
		// with the prefab dialog, DialogBox, PurchaseDialog and InviteDialog, in that order.
		MainMenuManager.Instance.dialogs.Add(dialogContainerGO.transform.GetChild(1).GetComponent<DialogWindow>());
        DialogBox dialogBox = DialogBox.Create();
        dialogBox.name = "DialogBox";
		MainMenuManager.Instance.dialogs.Add(dialogBox);
        PurchaseDialog purchseDialog = PurchaseDialog.Create();
        purchseDialog.name = "PurchaseDialog";
        MainMenuManager.Instance.dialogs.Add(purchseDialog);
        InviteDialog inviteDialog = InviteDialog.Create();
        inviteDialog.name = "InviteDialog";
        MainMenuManager.Instance.dialogs.Add(inviteDialog);
	}

	void InitLoading()
	{
        GameObject loading = Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("Loading"));
        loading.name = "Loading";
	}
    
    void InitPlayerBar()
    {
        GameObject playerBar = Instantiate(DynamicAssetsManager.Instance.Assets["PlayerBar"].Load<GameObject>()) as GameObject; 
        playerBar.name = "PlayerBar";
    }
}
