/*
 * Serializable per-box cost tables in a downloadable asset, looked up by Uid.
 */
using System;
using System.Linq;
using Survival;
using Survival.Models;
using UnityEngine;

namespace Boxes
{
    [Serializable]
    public class BoxSetting
    {
        public string Uid;
        public int[] Costs;
    }

    [CreateAssetMenu(menuName = "Survival/BoxSettings", fileName = "BoxSettings")]
    public class BoxSettings : DownloadableScriptableObject
    {
        [SerializeField] private BoxSetting[] _settings;

        public BoxSetting Get(string uid)
        {
            // First throws InvalidOperationException when no setting has this Uid.
            return _settings.First(x => x.Uid == uid);
        }
    }
}
