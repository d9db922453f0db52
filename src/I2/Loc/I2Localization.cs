/*
 * Lookup and switching helpers for I2 Localization: every Get overload ends in GetTermTranslation,
 * defaulting to no RTL fix and a line length of 0, and SetLanguage applies its _Language when
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get(string Term)
		{
			return Get(Term, false, 0);
		}

		public static string Get(string Term, bool FixForRTL)
		{
			return Get(Term, FixForRTL, 0);
		}
		public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL)
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL);
		}
	}

	[AddComponentMenu("I2/Localization/SetLanguage")]
	public class SetLanguage : MonoBehaviour
	{
		public string _Language;

		void OnClick()
		{
			ApplyLanguage();
		}

		public void ApplyLanguage()
		{
			// A language name that HasLanguage rejects leaves the current language unchanged.
			if (LocalizationManager.HasLanguage(_Language, true, true))
				LocalizationManager.CurrentLanguage = _Language;
		}
	}
}
