/*
 * Fetches one text by key from languageBMailLib.xml_, reopening the file on each call; returns an
 * empty string if Open returns nonzero.
 */
using LanguageXML;


namespace BUG.NorvaTor.Pelnotia.Nas.BMailLib
{
	public class LanguageXMLUtil
	{
		public static string GetText(string _key){
			string ls_result = "";
			//languageXMLファイルを開き、言語テキスト取得
			CLanguage wkLangObj = new CLanguage();
			long wkLangRet = wkLangObj.Open("languageBMailLib.xml_");
			if (wkLangRet == 0) {
				ls_result = wkLangObj.GetLangText(_key);
				wkLangObj.Close();
			}
			return ls_result;
		}
	}
}
