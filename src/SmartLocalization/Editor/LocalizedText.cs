/*
 * Keeps a UI Text showing the LanguageManager's value for localizedKey and refreshes it whenever
 * the language changes.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        private Text textObject;

        public string localizedKey = "INSERT_KEY_HERE";

        // Use this for initialization
        void Start()
        {
            textObject = GetComponent<Text>();

            LanguageManager languageManager = LanguageManager.Instance;
            languageManager.OnChangeLanguage += new ChangeLanguageEventHandler(OnChangeLanguage);

            // Applies the current language immediately instead of waiting for the next change
            // event.
            OnChangeLanguage(languageManager);
        }

        void OnDestroy()
        {
            // Checks HasInstance before touching Instance. The new delegate removes the one added
            // in Start because delegates compare equal by target and method.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(OnChangeLanguage);
            }
        }

        void OnChangeLanguage(LanguageManager languageManager)
        {
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }

    }
}
