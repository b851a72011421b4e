using LanguageXML;

namespace RAIDBuilder
{
	/// <summary>
	/// The language file of RAID Builder (languageRAIDBuilder.xml_, in the program's folder), open for the
	/// life of the program.
	/// </summary>
	static class Language
	{
		public static CLanguage m_lang = new CLanguage();

		public static bool Init()
		{
			return m_lang.Open("languageRAIDBuilder.xml_") == 0;
		}

		public static void Exit()
		{
			m_lang.Close();
		}
	}
}
