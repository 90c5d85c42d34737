/*
 * Places one, two or three skill objects in a row at height posY, positioned against the menu
 * camera, which defaults to the main menu's camera when none is passed. The first skill is always
 * centred first, then moved again for counts of 2 or 3.
 */
using UnityEngine;

namespace Assets.Scripts.Src.Structs
{
    public static class ZoomHelper
    {
        public static void EmplaceSkills(ZoomSkill[] skills, int skillsCount, float posY, Camera menuCamera = null)
        {
            if(menuCamera == null)
            {
                menuCamera = MainMenuManager.Instance.MenuCamera;
            }
            // skills must hold at least one element. With a count of 1, or any count other than 2
            // or 3, this centred x of 0.5 is kept.
            PositionHelper.AdjustElement(skills[0].gameObject, PositionHelper.Center, menuCamera, new Vector3(0.5f, posY, 0), new Axis[] { Axis.X, Axis.Y });

            if (skillsCount == 2)
            {
                // Two skills sit symmetric about 0.5: 0.28 and 0.72 are each 0.22 away.
                PositionHelper.AdjustElement(skills[0].gameObject, PositionHelper.Center, menuCamera, new Vector3(0.28f, posY, 0f), new Axis[] { Axis.X, Axis.Y });
                PositionHelper.AdjustElement(skills[1].gameObject, PositionHelper.Center, menuCamera, new Vector3(0.72f, posY, 0f), new Axis[] { Axis.X, Axis.Y });
            }
            else if (skillsCount == 3)
            {
                // Three skills are spaced 0.3 apart (0.2, 0.5, 0.8), with the middle one at 0.5.
                PositionHelper.AdjustElement(skills[0].gameObject, PositionHelper.Center, menuCamera, new Vector3(0.2f, posY, 0), new Axis[] { Axis.X, Axis.Y });
                PositionHelper.AdjustElement(skills[1].gameObject, PositionHelper.Center, menuCamera, new Vector3(0.5f, posY, 0), new Axis[] { Axis.X, Axis.Y });
                PositionHelper.AdjustElement(skills[2].gameObject, PositionHelper.Center, menuCamera, new Vector3(0.8f, posY, 0), new Axis[] { Axis.X, Axis.Y });
            }
        }
    }
}
