using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menus' host in the first scene: the camera that menus are drawn with and the shared dialog windows
/// (ApplicationInitializer lists them: the Dialog prefab's window, DialogBox, PurchaseDialog, InviteDialog).
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	public static MainMenuManager Instance { get; private set; }

	public Camera MenuCamera;

	public List<DialogWindow> dialogs;

	void Awake()
	{
		Instance = this;
	}
}
