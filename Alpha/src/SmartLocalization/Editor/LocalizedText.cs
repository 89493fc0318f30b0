using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace SmartLocalization.Editor
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour {
        /// <summary>
        /// Must be set in the inspector; the default key is not expected to resolve to real text.
        /// </summary>
        public string localizedKey = "INSERT_KEY_HERE";

        private Text textObject;

        void Start()
        {
            this.textObject = GetComponent<Text>();

            // Subscribe to the change language event
            LanguageManager languageManager = LanguageManager.Instance;
            // Subscribing before the first update keeps the label following later language
            // switches.
            languageManager.OnChangeLanguage += OnChangeLanguage;

            // Initialize text component value
            OnChangeLanguage(languageManager);
        }

        void OnDestroy()
        {
            // Make sure Language manager has not already been destroyed
            if (LanguageManager.HasInstance)
            {
                // Without unsubscribing, the manager would keep calling into this destroyed
                // component.
                LanguageManager languageManager = LanguageManager.Instance;

                // Unsubscribe from the change language event
                languageManager.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        /// <summary>
        /// This function is called after the LanguageManager has changed the language
        /// and updated its values.
        /// </summary>
        private void OnChangeLanguage(LanguageManager thisLanguageManager)
        {
            // Reads the value from the singleton rather than the passed manager; textObject must
            // already be set by Start.
            this.textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
