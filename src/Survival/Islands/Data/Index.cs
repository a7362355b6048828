/*
 * Serializable address of an island: an archipelago number plus an island number within it, with
 * at most 21 islands per archipelago. It converts between that pair and a flat number, formats
 * itself as "archipelago.island", and compares by those two numbers. Arcipelago is a hidden copy
 * of Archipelago that both constructors keep in step, and Initialize copies it back.
 */
using UnityEngine;

namespace Survival.Islands.Data {
     [System.Serializable]
     public struct Index {
         [HideInInspector]
         public int Arcipelago;

         public int Archipelago;
         public int Island;
         [System.NonSerialized] private const int MAX_ISLANDS_IN_ARCHIPELAGO = 21;

         public Index(int arcipelago, int island) {
             Archipelago = arcipelago;
             // Island numbers above 21 are clamped to 21; zero and negative values are kept as
             // given.
             Island = OverIslands(island) ? MAX_ISLANDS_IN_ARCHIPELAGO : island;
             Arcipelago = Archipelago;
         }

         /// <summary>
         /// Maps a zero-based flat index to one-based numbers: index 25 gives archipelago 1 + 25/21
         /// = 2 and island 1 + 25%21 = 5.
         /// </summary>
         public Index(int index) {
             Archipelago = 1 + index / MAX_ISLANDS_IN_ARCHIPELAGO;
             Island = 1 + index % MAX_ISLANDS_IN_ARCHIPELAGO;
             Arcipelago = Archipelago;
         }

         public void Initialize() {
             Archipelago = Arcipelago;
         }

         /// <summary>
         /// Returns the flat index plus one: archipelago 2, island 5 gives 1*21 + 5 = 26.
         /// </summary>
         public int GetNumber() {
             return (Archipelago - 1) * MAX_ISLANDS_IN_ARCHIPELAGO + Island;
         }

         public static Index GetTutorial() {
             return new Index(0, 1);
         }

         /// <summary>
         /// Only Archipelago and Island are compared; the hidden Arcipelago copy is ignored here.
         /// </summary>
         public static bool operator ==(Index x, Index y) {
             return x.Archipelago == y.Archipelago && x.Island == y.Island;
         }

         public static bool operator !=(Index x, Index y) {
             return !(x == y);
         }

         public bool IsTutorial() {
             // Uses the struct's inherited Equals rather than the == operator above, so every
             // field, Arcipelago included, takes part in the comparison.
             return Equals(GetTutorial());
         }

         public string GetUid() {
             return $"{Archipelago}.{Island}";
         }

         public override string ToString() {
             return GetUid();
         }

         private static bool OverIslands(int island) {
             return island > MAX_ISLANDS_IN_ARCHIPELAGO;
         }
     }
 }
