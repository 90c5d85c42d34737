/*
 * A debug MonoBehaviour that caches the current quests from QuestInterface and draws
 * immediate-mode GUI rows for them. Each row shows the quest's group, type and progress, plus a
 * button that either advances progress or claims the prize. The list loads in Start and reloads
 * after a claim's callback or a finished quest, so the rows follow QuestInterface's state.
 * CreateDeckFrom separately builds arrays of cloned CardData for testing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestQuestsGUI : MonoBehaviour 
{
    private bool isGUIVisible;
    /// <summary>
    /// Button size is fixed when the fields initialize, from the screen size at that moment: a
    /// fifth of the width and a tenth of the height, e.g. 384 by 108 on a 1920x1080 screen.
    /// </summary>
    private int buttonW = Screen.width * 20 / 100;
    private int buttonH = Screen.height / 10;
    private List<QuestData> questsToComplete = new List<QuestData>();

    //------------------------------------------------------------------------
    private void Start()
    {
        RefreshQuestsList();
    }

    //------------------------------------------------------------------------
    private void Update()
    {
    }

    /// <summary>
    /// Creates an array of CardData.
    /// </summary>
    /// <param name="count"> Size of the array. </param>
    /// <param name="type"> The type you want. -1 for all types.</param>
    /// <param name="color"> Only used when a type is given. The color of the cards you want. -1 for all colors.</param>
    /// <param name="min"> When no params are given, this is used to obtain a range of cards to choose from </param>
    /// <param name="max"> Same as min. </param>
    /// <returns></returns>
    public CardData[] CreateDeckFrom(int count, int type = -1, int color = -1, int min = 0, int max = (2))
    {
        CardData[] deck = new CardData[count];
        for (int i = 0; i < count; ++i)
        {
            // A fixed card is picked only when both type and color are set. Otherwise every slot
            // gets a random card id from min to max. Example: type 1 and color 2 fill the deck
            // with clones of card 11, and unlisted combinations leave slots null.
            if (type != -1 && color != -1)
            {
                if (type == 0 && color == 0) { deck[i] = CardsInterface.GetCardById(5).Clone(); }
                else if (type == 0 && color == 1) { deck[i] = CardsInterface.GetCardById(6).Clone(); }
                else if (type == 0 && color == 2) { deck[i] = CardsInterface.GetCardById(7).Clone(); }
                else if (type == 0 && color == 3) { deck[i] = CardsInterface.GetCardById(8).Clone(); }
                else if (type == 1 && color == 1) { deck[i] = CardsInterface.GetCardById(12).Clone(); }
                else if (type == 1 && color == 2) { deck[i] = CardsInterface.GetCardById(11).Clone(); }
                else if (type == 1 && color == 3) { deck[i] = CardsInterface.GetCardById(10).Clone(); }
                else if (type == 1 && color == 0) { deck[i] = CardsInterface.GetCardById(9).Clone(); }
            }
            else
            {
                deck[i] = CardsInterface.GetCardById(TequilaRandom.Main.Range<int>(min, max)).Clone();
            }
        }
        return deck;
    }

    /// <summary>
    /// Draws one row of three cells, each buttonW wide and starting at posX. The cells are a group
    /// button that logs the quest's collection, a label such as "Type [2/5]", and then Progress++
    /// or Claim depending on IsCompleted.
    /// </summary>
    private void DrawQuestButtonGUI(QuestData quest, int posX, int posY)
    {
        if(GUI.Button(new Rect(posX, posY, buttonW, buttonH), string.Empty + quest.Group))
        {
            Debug.Log(QuestInterface.GetQuestCollectionForQuestGroup(quest.Group));
        }

        posX += buttonW;
        string str = quest.Type + " [" + quest.CurrentProgress + "/" + quest.MaxProgress + "]";
        GUI.Label(new Rect(posX, posY, buttonW, buttonH), str);

        posX += buttonW;
        if (quest.IsCompleted() == false)
        {
            if(GUI.Button(new Rect(posX, posY, buttonW, buttonH), "Progress++"))
            {
                QuestInterface.IncreaseProgressOfQuest(quest);
            }
        }
        else
        {
            if(GUI.Button(new Rect(posX, posY, buttonW, buttonH), "Claim"))
            {
                // The list is refreshed only inside the claim callback, once QuestInterface
                // reports back, whatever the success value.
                QuestInterface.ClaimPrize(quest, (success)=>
                    {
                        RefreshQuestsList();
                    });
            }
        }
    }

    private void CreateTestQuests()
    {
        RefreshQuestsList();
    }

    private void RefreshQuestsList()
    {
        questsToComplete = QuestInterface.GetCurrentQuests();
    }

    //-----------------------------------------------------------
    private void OnQuestActivated(QuestData questData)
    {
        Debug.Log("-=- QnQuestActivated questData=" + questData);
    }

    //-----------------------------------------------------------
    private void OnQuestFinished(QuestData quest)
    {
        // Shows a notification for the finished quest and reloads the cached list so the rows
        // match QuestInterface.
        NotificationCenter.Instance.ParseNotification(NotificationType.Quest, "Quest finished: " + quest.Type, 0.7f, 2.3f, null, null);
        RefreshQuestsList();

    }
}
