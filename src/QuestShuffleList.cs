/*
 * Holds up to three quests offered together, kept as three parallel lists of quest, path position
 * and iteration count, plus a cursor naming the current one. Quests are added with
 * AddQuestFromPathPosition, and SetNextQuest steps the cursor round in a loop. RemoveCurrentQuest
 * drops the entry under the cursor, and GetHighestQuestIndex picks which entry should come back.
 * ToByteArray and newFromByteArray write and read the same byte layout. Both Clone and
 * newFromByteArray rebuild a list by re-adding entries without moving the cursor, then replaying
 * SetNextQuest to reach the saved cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestShuffleList
{
	/// <summary>
	/// AddQuestFromPathPosition refuses a fourth quest, so the index written as a single byte in
	/// ToByteArray stays small.
	/// </summary>
	public const int MAX_QUESTS_FOR_SHUFFLE = 3;
	/// <summary>
	/// Default iteration for quests added without one; GetHighestQuestIndex ranks it as 0.
	/// </summary>
	public const int NOT_GENERIC_ITERATION = -1;
	
	#region VARIABLES

	/// <summary>
	/// Starts at -1 and is only raised by adds (or set when reading bytes); removing quests leaves
	/// it unchanged.
	/// </summary>
	public int MaxQuestPosition { get; private set; }

	/// <summary>
	/// Starts at 0 and stays 0 on an empty list; the getters check it against the list count before
	/// indexing.
	/// </summary>
	private int currentQuestIndex;

	/// <summary>
	/// The three lists are parallel: entry i of each describes the same quest, so every add and
	/// remove must touch all three at the same index.
	/// </summary>
	private List<QuestData> quests;								// Code keeps up to only 3 quests. So feel safe to use list instead of an array!
	private List<short> questPositions;							// Code keeps up to only 3 quests. So feel safe to use list instead of an array!
	private List<int> questIterations;							// Code keeps up to only 3 quests. So feel safe to use list instead of an array!
	
	#endregion VARIABLES

	#region AUTHORING

	public QuestShuffleList()
	{
		this.quests = new List<QuestData>();
		this.questPositions = new List<short>();
		this.questIterations = new List<int>();
		
		this.MaxQuestPosition = -1;
	}

	
	/// <summary>
	/// Returns false and changes nothing when questData is null or three quests are already held.
	/// With setAsCurrent false the cursor stays where it was, which Clone and newFromByteArray rely
	/// on before replaying it.
	/// </summary>
	public bool AddQuestFromPathPosition(QuestData questData, short questPositionOnPath, int questIteration = NOT_GENERIC_ITERATION, bool setAsCurrent = true)
	{
		// There is a maximum of 3 quests per shuffle.
		if(questData != null
		   && this.quests != null && this.quests.Count < MAX_QUESTS_FOR_SHUFFLE)
		{
			this.quests.Add(questData);
			
			// Tracks the highest position ever added, e.g. adding positions 4 then 2 leaves it at
			// 4.
			this.MaxQuestPosition = questPositionOnPath > this.MaxQuestPosition ? questPositionOnPath : this.MaxQuestPosition;
			
			this.questPositions.Add(questPositionOnPath);
			this.questIterations.Add(questIteration);

			//make sure the index is valid
			if(currentQuestIndex<0)
			{
				currentQuestIndex = 0;
			}

			if (setAsCurrent) 
			{
				currentQuestIndex = this.quests.Count - 1;
			}

			return true;
		}
		
		return false;
	}

	
	/// <summary>
	/// Moves the current quest index forward in an incremental order.
	/// Keep in mind that the list loops and starts again from index 0.
	/// </summary>
	public void SetNextQuest()
	{
		this.currentQuestIndex = GetNextQuestIndex();
	}

	
	/// <summary>
	/// After removal the cursor keeps its number, so it now points at the quest that followed. Only
	/// when it falls past the end does it step back: with 3 quests and cursor 2, removing leaves 2
	/// quests and cursor 1. Removing the last single quest leaves cursor 0 on an empty list.
	/// </summary>
	public void RemoveCurrentQuest()
	{
		if (this.quests != null && this.quests.Count > 0
		    && this.questPositions != null && this.questPositions.Count > 0)
		{
			this.quests.RemoveAt(this.currentQuestIndex);
			this.questPositions.RemoveAt(this.currentQuestIndex);
			this.questIterations.RemoveAt(this.currentQuestIndex);

			if (this.currentQuestIndex >= this.quests.Count && this.currentQuestIndex > 0) {		// we reached the end of the list, step back to the last quest
				this.currentQuestIndex--;
			}
		}
	}
	
	#endregion AUTHORING

	#region GET

	/// <summary>
	/// Retrieves the list of quests.
	/// </summary>
	/// <returns>The quests.</returns>
	public List<QuestData> GetQuests()
	{
		return this.quests;
	}
	
	
	public List<short> GetQuestPositions()
	{
		return this.questPositions;
	}
	
	public List<int> GetQuestIterations()
	{
		return this.questIterations;
	}
	
	/// <summary>
	/// Returns null when the list is empty or the cursor is past the end.
	/// </summary>
	public QuestData GetCurrentQuest()
	{
		QuestData currentQuest = null;
		
		if (this.quests.Count > 0 && this.currentQuestIndex < this.quests.Count)
		{
			currentQuest = this.quests[this.currentQuestIndex];
		}
		
		return currentQuest;
	}

	public int GetCurrentQuestIndex(){
		return currentQuestIndex;
	}
	
	/// <summary>
	/// Returns -1 when there is no current quest.
	/// </summary>
	public short GetCurrentQuestPosition()
	{
		short currentQuestPosition = -1;

		if (this.quests != null && this.quests.Count > 0 && this.currentQuestIndex < this.quests.Count)
		{
			currentQuestPosition = this.questPositions[this.currentQuestIndex];
		}

		return currentQuestPosition;
	}
	
	/// <summary>
	/// Returns 0 when there is no current quest; a stored NOT_GENERIC_ITERATION is returned as -1,
	/// not 0.
	/// </summary>
	public int GetCurrentQuestIteration()
	{
		int currentQuestIteration = 0;
		
		if (this.currentQuestIndex >= 0 && this.currentQuestIndex < this.questIterations.Count)
		{
			currentQuestIteration = this.questIterations[this.currentQuestIndex];
		}
		
		return currentQuestIteration;
	}
	


	/// <summary>
	/// Results the quest that should resurface after shuffle was broken.
	/// This would usually happen after a windowed-quest was accepted.
	/// We need to return the quest with the highest index in the list. In case of a tie, then we 
	/// chose the one with the most advanced position on the quest path.
	/// </summary>
	/// <returns>The quest index.</returns>
	public int GetHighestQuestIndex()
	{
		// Starting below 0 lets the first quest always win the first comparison, so an empty list
		// returns index 0.
		int iterationIndex = -1;
		int positionIndex = -1;
		int highestQuestIndex = 0;

		// Iteration is compared first and position only breaks ties. Example: iterations [-1, 2,
		// 2] and positions [5, 3, 7] choose 0, then 1 (2 > 0), then 2 (tie on 2, 7 > 3), so the
		// result is 2. On a full tie the earlier index is kept.
		for (short i = 0; i < this.quests.Count; i++)
		{
			QuestData questData = this.quests[i];
			
			short questPositionId = this.questPositions[i];
			int questIteration = this.questIterations[i];

			//we need to make sure we dont use NOT_GENERIC_ITERATION
			if(questIteration==NOT_GENERIC_ITERATION)
				questIteration = 0;
			
			//if greater than highest
			if (questIteration > iterationIndex)
			{
				iterationIndex = questIteration;
				positionIndex = questPositionId;
				highestQuestIndex = i;
			}
			//check id they're equal 
			else if (questIteration == iterationIndex) 
			{
				//if greater than highest
				if (questPositionId > positionIndex)
				{
					positionIndex = questPositionId;
					highestQuestIndex = i;
				}
			}
		}
		
		return highestQuestIndex;
	}

	
	public int GetQuestsCount()
	{
		return this.quests != null ? this.quests.Count : 0;
	}
	
	#endregion GET
	
	#region REMOVE

	/// <summary>
	/// REMOVES all quests from the shuffle...
	/// Used to completely clear a shuffling for a specific NPC..
	/// </summary>
	public void RemoveAllQuests()
	{
		// The cursor goes back to 0, but MaxQuestPosition keeps its old value.
		if (this.quests != null && this.questPositions != null)
		{
			this.quests.Clear();
			this.questPositions.Clear();

			this.questIterations.Clear();

			this.currentQuestIndex = 0;
		}
	}
	
	#endregion REMOVE

	/// <summary>
	/// Order matters: the same quests in a different order compare unequal, since quests, positions
	/// and iterations are matched index by index using IsOfType for quests. The cursor is not
	/// compared directly; two lists differ on it only when the current position, iteration or quest
	/// differ.
	/// </summary>
	public bool IsEqualTo(QuestShuffleList questShuffleList)
	{
		if (this.GetQuestsCount() != questShuffleList.GetQuestsCount())
		{
			return false;
		}
		
		if (this.quests != null && questShuffleList.GetQuests() != null)
		{
			for (int firstIndex = 0; firstIndex < this.quests.Count; firstIndex++)
			{
				if (!this.quests[firstIndex].IsOfType(questShuffleList.GetQuests()[firstIndex]))
				{
					return false;
				}
			}
		}

		
		if (this.GetCurrentQuestPosition() != questShuffleList.GetCurrentQuestPosition())
		{
			return false;
		}
		
		if (this.questPositions != null && questShuffleList.GetQuestPositions() != null)
		{
			for (int index = 0; index < this.questPositions.Count; index++)
			{
				if (this.questPositions[index] != questShuffleList.GetQuestPositions()[index])
				{
					return false;
				}
			}
		}


		if (this.GetCurrentQuestIteration() != questShuffleList.GetCurrentQuestIteration())
		{
			return false;
		}
		
		if (this.questIterations != null && questShuffleList.GetQuestIterations() != null)
		{
			for (int index = 0; index < this.questIterations.Count; index++)
			{
				if (this.questIterations[index] != questShuffleList.GetQuestIterations()[index])
				{
					return false;
				}
			}
		}

		
		if (this.GetCurrentQuest() == null != (questShuffleList.GetCurrentQuest() == null))
		{
			return false;
		}
		
		if (this.GetCurrentQuest() != null && !this.GetCurrentQuest().IsOfType(questShuffleList.GetCurrentQuest()))
		{
			return false;
		}
		
		
		if (this.MaxQuestPosition != questShuffleList.MaxQuestPosition)
		{
			return false;
		}
		

		return true;
	}
	
	#region SHALLOW COPY
	
	/// <summary>
	/// Copies the list references to the same QuestData objects. The cursor is restored by stepping
	/// from 0, e.g. cursor 2 goes 0→1→2. MaxQuestPosition is copied from the source after the
	/// adds.
	/// </summary>
	public QuestShuffleList Clone()
	{
		QuestShuffleList questShuffles = new QuestShuffleList();
		
		for (int i = 0; i < this.quests.Count; i++)
		{
			questShuffles.AddQuestFromPathPosition(this.quests[i], this.questPositions[i], this.questIterations[i], false);
		}
		questShuffles.MaxQuestPosition = this.MaxQuestPosition;
		
		//set current index
		for(int i=0; i<this.currentQuestIndex;i++)
		{
			questShuffles.SetNextQuest();
		}

		return questShuffles;
	}
	
	#endregion SHALLOW COPY
	
	public override string ToString()
	{
		string questStr = "quests.count=" + this.quests.Count;
		for (int i = 0; i < this.quests.Count; i++)
		{
			questStr += "\n\t\t quests[" + i + "]=" + this.quests[i];
		}
		
		string qPositionStr = string.Empty;
		for (int i = 0; i < this.questPositions.Count; i++)
		{
			qPositionStr += "\n\t\t questPositions[" + i + "]=" + this.questPositions[i];
		}

		string qIterationStr = string.Empty;
		for (int i = 0; i < this.questIterations.Count; i++)
		{
			qIterationStr += "\n\t\t questIterations[" + i + "]=" + this.questIterations[i];
		}

		return string.Format("[QuestShuffleList] currentQuestIndex={0} maxQuestPos={1} quests={2} questPositions={3} questIterations={4}", this.currentQuestIndex, this.MaxQuestPosition, questStr, qPositionStr, qIterationStr);
	}
	
	#region BYTE ARRAY

	/// <summary>
	/// Layout: one byte holding the cursor plus type info for MaxQuestPosition, then
	/// MaxQuestPosition's data, then a count byte. Each quest follows as a short holding its byte
	/// size plus type info for its position, then the quest bytes and position data. A byte with
	/// type info for the iteration and the iteration data close the entry.
	/// </summary>
	public Sfs2X.Util.ByteArray ToByteArray()
	{
		Sfs2X.Util.ByteArray byteArray = new Sfs2X.Util.ByteArray();

		// maxQuestPosition and currentQuestIndex
		byte maxQuestPositionAndQuestIndex = (byte)GetCurrentQuestIndex();
		QuestVarDataType maxQuestPositionSize = QuestHelper.GetMinimumTypeToStoreData(this.MaxQuestPosition);
		maxQuestPositionAndQuestIndex = QuestHelper.PutDataTypeInfoInByte(maxQuestPositionAndQuestIndex, this.MaxQuestPosition, 0);
		byteArray.WriteByte(maxQuestPositionAndQuestIndex);
		QuestHelper.PutDataInByteArray(this.MaxQuestPosition, byteArray);

		if (this.quests != null)
		{
			// quests count
			byte questsCount = (byte)this.quests.Count;
			byteArray.WriteByte(questsCount);
			
			for (int q = 0; q < this.quests.Count; q++)
			{
				Sfs2X.Util.ByteArray fromData = this.quests[q].ToByteArrayOptimized();

				// A quest too large for the 13-bit size field is written as a lone zero short,
				// which newFromByteArray logs and skips, so the count byte can exceed the entries
				// actually read back.
				if (fromData.Length <= 8191)		// 2 bytes * 8 bits - 3 bits reserved for the data type = 13 bits left for the size of the quest byte array
				{
					// questBytesSize, questPosition and array size
					short questBytesSize = (short)fromData.Length;
					// The position's type info shares the short with the size, so the reader
					// learns how to read the position before reaching it.
					questBytesSize = QuestHelper.PutDataTypeInfoInShort(questBytesSize, this.questPositions[q], 0);
					byteArray.WriteShort(questBytesSize);
				
					// quests array
					byteArray.WriteBytes(fromData.Bytes);
				
					// questPositions array
					QuestHelper.PutDataInByteArray((int)this.questPositions[q], byteArray);

					// quest iteration
					byte questIteration = 0;
					questIteration = QuestHelper.PutDataTypeInfoInByte(questIteration, this.questIterations[q], 0);
					byteArray.WriteByte(questIteration);
					QuestHelper.PutDataInByteArray((int)this.questIterations[q], byteArray);
				}
				else
				{
					TDebug.LogWarning("QuestShuffleList::ToByteArray() questBytes.Length > " + (short)8191);

					byteArray.WriteShort(0);	// has SMALL quest shuffle list internal quests size
				}
			}
		}
		else
		{
			TDebug.LogWarning("QuestShuffleList::ToByteArray() quests.count has invalid value=" + (this.quests != null ? this.quests.Count : -1));
			byteArray.WriteByte(0x0);	// has quests
		}
	
		return byteArray;
	}

	
	/// <summary>
	/// Mirrors ToByteArray's layout. Zero-sized entries are skipped, so the result can hold fewer
	/// quests than the count byte says.
	/// </summary>
	public static QuestShuffleList newFromByteArray(Sfs2X.Util.ByteArray byteArray)
	{
		QuestShuffleList newQuestShuffles = new QuestShuffleList();
		
		// Any read error is logged and the partly filled list is still returned, never null.
		try
		{
			// maxQuestPosition and currentQuestIndex
			byte maxQuestPositionAndQuestIndex = byteArray.ReadByte();
			QuestVarDataType questPositionSize = QuestHelper.RemoveDataTypeFromByte(ref maxQuestPositionAndQuestIndex, 0);
			newQuestShuffles.MaxQuestPosition = QuestHelper.GetDataFromByteArray(byteArray, questPositionSize);
			int currentQuestIndex = maxQuestPositionAndQuestIndex;	// after call to RemoveDataTypeFromByte, all other bits are zeroed, so safe to copy

			// quests count
			byte questsCount = byteArray.ReadByte();

			if (questsCount > 0)
			{
				QuestData[] newQuests = new QuestData[questsCount];
				for (int q = 0; q < questsCount; q++)
				{
					// questBytesSize, questPosition and array size
					short questBytesSize = byteArray.ReadShort();
					QuestVarDataType typeToStoreSize = QuestHelper.RemoveDataTypeFromShort(ref questBytesSize, 0);

					if (questBytesSize  > 0)
					{
						// quests array
						byte[] fromQuestData = byteArray.ReadBytes((int)questBytesSize); // new quests
						
						Sfs2X.Util.ByteArray fromData = new Sfs2X.Util.ByteArray(fromQuestData); // new quests
						QuestData questData = QuestData.newFromByteArrayOptimized(fromData);
						
						// questPositions array
						short questPosition = (short)QuestHelper.GetDataFromByteArray(byteArray, typeToStoreSize);

						// quest iteration
						byte questIterationBackUp = byteArray.ReadByte();
						QuestVarDataType questIterationSize = QuestHelper.GetDataTypeInfoFromByte(questIterationBackUp, 0);
						int questIteration = QuestHelper.GetDataFromByteArray(byteArray, questIterationSize);
						
						// Adding with setAsCurrent false keeps the cursor at 0 until the replay
						// below.
						newQuestShuffles.AddQuestFromPathPosition(questData, questPosition, questIteration, false);
					}
					else
					{
						TDebug.LogWarning("QuestShuffleList::newFromByteArray quest has 0 bytes. This is highly unusual.");
					}

				}
			}
			// go to the correct index

			for(int i=0; i<currentQuestIndex; i++)
			{
				// Stepping wraps modulo the quests actually read: a saved cursor of 2 with only 2
				// quests read goes 0→1→0 and ends at 0.
				newQuestShuffles.SetNextQuest();
			}

		} 
		catch (Exception e)
		{
			TDebug.LogError("QuestShuffleList::newFromByteArray error while parsing data." + e.StackTrace);
		}

		return newQuestShuffles;
	}
	
	#endregion BYTE ARRAY

	#region HELPER

	/// <summary>
	/// Wraps to the start, e.g. cursor 2 of 3 gives (2+1)%3 = 0, and returns 0 for an empty list.
	/// </summary>
	private int GetNextQuestIndex()
	{
		int nextQuestIndex = 0;
	
		if (this.quests != null && this.quests.Count > 0)
		{
			nextQuestIndex = (currentQuestIndex + 1) % this.quests.Count;
		}

		return nextQuestIndex;
	}

	#endregion HELPER
}
