// Replacement for the maker's localisation (Acme.Localization): texts looked up by key in the game's text table,
// the asset "Localization" (Resources/Localization.json: {"Languages": {"English": {"Section.Key": "text"}}}).
// Get(section, key) reads "section.key"; a missing key returns the key itself.
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Acme.Localization.Enums;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Acme.Localization
{
    /// The text table asset: language name -> key -> text.
    public class LocalizationTable : ScriptableObject
    {
        public Dictionary<string, Dictionary<string, string>> Languages = new Dictionary<string, Dictionary<string, string>>();
    }
}

namespace Acme.Localization.Enums
{
    public enum Language
    {
        English
    }
}

namespace Acme.Localization.Signals
{
    public class LocalizationSignal
    {
        public class OnLanguageChanged : Signal<OnLanguageChanged>
        {
        }
    }
}

namespace Acme.Localization.Controllers
{
    public class LocalizationManager
    {
        private const string TABLE = "Localization";

        private readonly LocalizationTable _table;
        private readonly Language _language = Language.English;

        public LocalizationManager()
        {
            _table = Resources.Load<LocalizationTable>(TABLE);
        }

        public string Get(string key)
        {
            return Lookup(key, _language);
        }

        public string Get(string section, string key)
        {
            return Lookup(section + "." + key, _language);
        }

        public string Get(string section, string key, Language language)
        {
            return Lookup(section + "." + key, language);
        }

        private string Lookup(string key, Language language)
        {
            if (_table == null || _table.Languages == null) return key;
            if (!_table.Languages.TryGetValue(language.ToString(), out var texts) || texts == null) return key;
            return texts.TryGetValue(key, out var text) ? text : key;
        }
    }
}

namespace Acme.Localization.Components
{
    /// Shows a localised text in the Text of its GameObject.
    public class TextLocalization : MonoBehaviour
    {
        [InjectOptional]
        private LocalizationManager _localization;

        public void Set(string section, string key)
        {
            var text = GetComponent<Text>();
            if (text == null) text = gameObject.AddComponent<Text>();
            text.text = _localization != null ? _localization.Get(section, key) : section + "." + key;
        }
    }
}
