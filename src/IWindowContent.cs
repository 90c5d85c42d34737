/*
 * Window content contract: fit itself into a box object, initialize from any number of parameters,
 * and answer menu events with a boolean.
 */
using UnityEngine;

public interface IWindowContent
{
	void FitToBox(GameObject box);

	void Init(params object[] parameters);

	bool OnMenuEvent(MenuElement element, MenuEvent evt);
}
