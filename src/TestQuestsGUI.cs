/*
 * A debug panel for the current quests. Each quest gets a row showing its group, its progress, and
 * a button that either adds one step of progress or claims the prize. Start and every claim
 * refresh the row list from QuestInterface. CreateDeckFrom builds test decks of cloned cards.
 */
using System;
using System.Collections.Generic;
using DailyQuests;
using UnityEngine;

public class TestQuestsGUI : MonoBehaviour 
{
	private bool isGUIVisible;

	private int buttonW = Screen.width * 20 / 100;
	private int buttonH = Screen.height / 10;

	private List<QuestData> questsToComplete = new List<QuestData>();

	void Start() 
	{
		RefreshQuestsList();
	}
	
	void Update() 
	{
	}

	/// <summary>
	/// When both type and color are given, each card is a clone of a fixed card id for that pair.
	/// Pairs outside type 0–1 and color 0–3 leave null entries. If either is -1, every card uses a
	/// random id from min and max.
	/// </summary>
	public CardData[] CreateDeckFrom(int count, int type = -1, int color = -1, int min = 0, int max = 2)
	{
		CardData[] newDeck = new CardData[count];
		for(int i = 0; i < count; i++)
		{			
			if (type != -1 && color != -1)
			{
				if (type == 0 && color == 0)
				{
					newDeck[i] = CardsInterface.GetCardById(5).Clone();
				}
				else if (type == 0 && color == 1)
				{
					newDeck[i] = CardsInterface.GetCardById(6).Clone();
				}
				else if (type == 0 && color == 2)
				{
					newDeck[i] = CardsInterface.GetCardById(7).Clone();
				}
				else if (type == 0 && color == 3)
				{
					newDeck[i] = CardsInterface.GetCardById(8).Clone();
				}
				else if (type == 1 && color == 1)
				{
					newDeck[i] = CardsInterface.GetCardById(12).Clone();
				}
				else if (type == 1 && color == 2)
				{
					newDeck[i] = CardsInterface.GetCardById(11).Clone();
				}
				else if (type == 1 && color == 3)
				{
					newDeck[i] = CardsInterface.GetCardById(10).Clone();
				}
				else if (type == 1 && color == 0)
				{
					newDeck[i] = CardsInterface.GetCardById(9).Clone();
				}
			}
			else
			{
				newDeck[i] = CardsInterface.GetCardById(TequilaRandom.Main.Range<int>(min, max)).Clone();
			}
		}

		return newDeck;
	}

	void DrawQuestButtonGUI(QuestData quest, int posX, int posY)
	{		
		// Clicking logs the collection that holds this quest's group.
		if (GUI.Button(new Rect(posX, posY, buttonW, buttonH), string.Empty + quest.Group))
		{
			Debug.Log(QuestInterface.GetQuestCollectionForQuestGroup(quest.Group));
		}
		
		posX += buttonW;

		string proggress = quest.Type + " [" + quest.CurrentProgress + "/" + quest.MaxProgress + "]";
		GUI.Label(new Rect(posX, posY, buttonW, buttonH), proggress);

		posX += buttonW;

		if (!quest.IsCompleted())
		{
			if (GUI.Button(new Rect(posX, posY, buttonW, buttonH), "Progress++"))
			{				
				QuestInterface.IncreaseProgressOfQuest(quest, 1);
			}
		}
		else
		{
			if (GUI.Button(new Rect(posX, posY, buttonW, buttonH), "Claim"))
			{         
                // The list is refreshed whatever the success value is, so the claimed quest's row
                // changes on the next draw.
                QuestInterface.ClaimPrize(quest, (success) =>
                {
                    RefreshQuestsList();

                });
			}
		}        
	}

	void CreateTestQuests()
	{		
		RefreshQuestsList();
	}

	void RefreshQuestsList()
	{
		// Replaces the list with QuestInterface's current quests. The rows show this snapshot
		// until the next refresh.
		questsToComplete = QuestInterface.GetCurrentQuests();
	}	
	
	void OnQuestActivated(QuestData questData)
	{
		Debug.Log("-=- QnQuestActivated questData=" + questData);
	}
	
	void OnQuestFinished(QuestData quest)
	{
		NotificationCenter.Instance.ParseNotification(NotificationType.Quest, "Quest finished: " + quest.Type);

		RefreshQuestsList();
	}
}
