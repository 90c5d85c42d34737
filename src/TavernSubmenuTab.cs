/*
 * Base class for a tavern menu tab. Every lifecycle, layout, translation and menu-event hook is an
 * empty virtual for subclasses to override, GetName returns a fixed label, and ParentMenu holds a
 * SubmenuEntry that is hidden from the Inspector.
 */
using UnityEngine;

public class TavernSubmenuTab : MonoBehaviour
{
    [HideInInspector]
    public SubmenuEntry ParentMenu;
    
    public virtual string GetName()
    {
        return "Tab name";    
    }

    public virtual void Initialize()
    {

    }

    public virtual void FitToResolution()
    {

    }

    public virtual void OnLoad()
    {

    }

    public virtual void OnReload()
    {
        
    }

    public virtual void OnUnload()
    {
        
    }

    public virtual void AfterTranslation()
    {
        
    }

    public virtual void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        
    }

    public virtual void SwitchTo()
    {

    }
}
