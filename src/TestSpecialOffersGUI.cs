using UnityEngine;
using System.Collections.Generic;

#if UNITY_ANDROID
public class TestSpecialOffersGUI : MonoBehaviour 
{
    #region Private Fields
    private bool synchronizeEndTime = false;
    private int buttonW = Screen.width / 6;
    private int buttonH = Screen.height / 12;
    #endregion

    private List<SpecialOfferData> offerList;

    #region Properties
    public static bool isGUIVisible = false;
    #endregion

    public TestSpecialOffersGUI()
    {
        offerList = new List<SpecialOfferData>();
    }

    void Start()
    {
        
    }

    void Update()
    {

    }

    private void DrawSpecialOfferButtons(List<SpecialOfferData> specialOffers, float x, float y, float width, float height)
    {
        if (specialOffers != null && specialOffers.Count > 0)
        {
            float startX = x;
            float startY = y;
            float buttonWidth = width;
            float buttonHeight = height / specialOffers.Count;

            for (int i = 0; i < specialOffers.Count; i++)
            {
                DrawSpecialOfferButton(specialOffers[i], startX, startY, buttonWidth, buttonHeight);
                startY += buttonHeight;
            }
        }
    }

    private void DrawSpecialOfferButton(SpecialOfferData specialOffer, float x, float y, float width, float height)
    {
        if (specialOffer != null)
        {
            string label = specialOffer.ToString();

            if (specialOffer.Trigger.Conditions.ContainsKey(SpecialOfferTrigger.ConditionType.XPercentMultiGamesLost) && specialOffer.Trigger.Conditions.ContainsKey(SpecialOfferTrigger.ConditionType.XPercentMultiGamesConsidered))
            {
                int x_percent = ((int)specialOffer.Trigger.Conditions[SpecialOfferTrigger.ConditionType.XPercentMultiGamesLost]);
                int considered_games = ((int)specialOffer.Trigger.Conditions[SpecialOfferTrigger.ConditionType.XPercentMultiGamesConsidered]);
                int percent = UserInterface.CurrentUser.statistics.GetLostGamesPercent(considered_games);
                label += "|lost " + percent + "% from last " + considered_games + " games";
            }

            if (UserInterface.CurrentUser.SpecialOffer.GetCurrentSpecialOffer() != null)
            {
                if (UserInterface.CurrentUser.SpecialOffer.GetCurrentSpecialOffer().Id == specialOffer.Id)
                {
                    label = "->" + label;
                }
                else if (UserInterface.CurrentUser.SpecialOffer.UsedOffersIds.Contains(specialOffer.Id))
                {
                    label = "FINISHED*" + label;
                }
            }
            else if (UserInterface.CurrentUser.SpecialOffer.UsedOffersIds.Contains(specialOffer.Id))
            {
                label = "FINISHED*" + label;
            }

            GUI.Label(new Rect(x, y, width, height), label);
        }
        else
        {
            if (GUI.Button(new Rect(x, y, width, height), "null"))
            {
                
            }
        }
    }
}
#endif
