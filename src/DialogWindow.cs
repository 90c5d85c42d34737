using UnityEngine;

/// <summary>
/// A window of the dialog list that MainMenuManager keeps.
/// </summary>
public class DialogWindow : MonoBehaviour
{
	/// <summary>
	/// Instantiates the prefab of the given dialog type from the "Components" assets.
	/// </summary>
	protected static T Create<T>(string prefabName) where T : DialogWindow
	{
		GameObject dialog = Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>(prefabName));
		return dialog.GetComponent<T>();
	}
}
