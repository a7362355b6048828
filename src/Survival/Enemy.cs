using Survival.Ai.Enemy.Interfaces;
using UnityEngine;

namespace Survival
{
    /// <summary>
    /// An island creature prefab that can be placed on an island.
    /// </summary>
    public class Enemy : MonoBehaviour, IEnemy
    {
    }
}
