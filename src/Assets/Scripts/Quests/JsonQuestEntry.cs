/*
 * Turns a QuestEntry and its conditions into plain serializable structs, copying each list into a
 * new array in iteration order.
 */
using System;
using Quests;
using Quests.Enums;

namespace Assets.Scripts.Quests
{
	[Serializable]
	public struct JsonQuestEntry
	{
		public string U;
		public long T;
		public ItemEntry[] I;
		public QuestState S;
		public QuestType[] Qt;
		public string[] InIt;
		public bool Is;
		public string Ic;
		public string ES;

		public JsonQuestEntry(QuestEntry entry)
		{
			U = entry.Uid;
			T = entry.Timestart;
			S = entry.State;
			I = new ItemEntry[entry.Conditions.Count];
			// One counter i fills each array in turn and is reset to 0 before the next list is
			// copied.
			var i = 0;

			foreach (var item in entry.Conditions)
			{
				I[i++] = new ItemEntry(item);
			}

			InIt = new string[entry.InterObjects.Count];
			i = 0;

			foreach (var io in entry.InterObjects)
			{
				InIt[i++] = io;
			}

			Qt = new QuestType[entry.QuestTypes.Count];
			i = 0;

			foreach (var q in entry.QuestTypes)
			{
				Qt[i++] = q;
			}

			Is = entry.IsShowed;
			Ic = entry.Icon;
			ES = entry.EventStart;
		}
	}

	[Serializable]
	public struct ItemEntry
	{
		public string K;
		public string I;
		public double V;
		public bool A;

		/// <summary>
		/// Keeps the condition's baseline Value, its icon and its analysed flag under key K, which
		/// QuestManager.Load matches by key against the template's current conditions.
		/// </summary>
		public ItemEntry(ConditionEntry entry)
		{
			K = entry.Key;
			V = entry.Value;
			I = entry.Icon;
			A = entry.IsAnalized;
		}
	}
}
