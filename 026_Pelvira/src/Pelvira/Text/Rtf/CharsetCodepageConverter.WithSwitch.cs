//http://msdn.microsoft.com/en-us/library/dd317749.aspx
namespace Pelvira.Text.RTF
{
	/// <summary>
	/// Представляет класс конвертации кода набора символов RTF в кодовую страницу.
	/// RTF коды кодировок описаны здесь  http://www.biblioscape.com/rtf15_spec.htm#Heading25
	/// </summary>
	public static class CharsetCodepageConverter
	{
		/// <summary>
		/// Конвертирует RTF код кодировки в кодовую страницу.
		/// Если код не определен возвращает 1252, которая является кодовой страницей по умолчанию.
		/// </summary>
		/// <param name="charsetCode">код, который определяется конвертером</param>
		/// <returns>кодовая страница.</returns>
		public static int CharsetToCodepage(int charsetCode)
		{
			switch (charsetCode)
			{
                // 123 and 255 are tested before the named charsets; a case value may appear only
                // once in this switch.
                case smTest: return 42;
                case smTest_2: return 0;
				case smVISCII: return 932;
				// Returned code pages may not be installed; callers that pass them to GetEncoding
				// must handle the exception.
				case smUSAscii: return 20127;			// ??? (таблица в 9м линуксе)
				case smMacChinSimpl: return 10008;
				case smMacGreek: return 10006;
				case smMacArabic: return 10004;
				case smMacHebrew: return 10005;
				case smMacVietnamese: return 1258;
				case smMacThai: return 10021;
				case smMacTurkish: return 10081;
				case smMacCyrillic: return 10007;
				case smMacCentEuroRoman: return 10082;
				case smMacRoman: return 10000;
				case smMacJapanese: return 10001;
				case smMacKorean: return 10003;
				// GB2312 charset maps to 54936 (GB18030), a superset that decodes GB2312 text.
				case smGB2312: return 54936;
				case smBig5: return 950;
				case smWansung: return 20949;
				case smJohab: return 1361;
				case smOEMUS: return 437;
				case smOEMArabic: return 720;
				case smOEMHebrew: return 862;
				case smOEMCanFrench: return 863;
				case smOELGreek: return 1253;
				case smOEMBaltic: return 775;
				case smOEMRussian: return 1251;
				case smOEMIcelandic: return 861;
				case smOEMPortugese: return 860;
				case smOEMNoUmlatHungarian: return 852;
				// Symbol charset 2 returns 42, the same as 123.
				case smSymbol: return 42;
				case smANSI: return 1252;
				// Any unlisted charset, and ANSI 0, maps to 1252.
				default: return 1252;
			}
		}

		#region Властивости кодов RTF
		/// <summary>
		/// Navajo
		/// </summary>
		private const int smTest = 123;
        private const int smTest_2 = 255;
		/// <summary>
		/// 932	shift_jis Japanese (Shift-JIS)
		/// </summary>
		private const int smVISCII = 128;
		/// <summary>
		/// 20127	us-ascii  (?) 
		/// </summary>	
		private const int smUSAscii = 77;
		/// <summary>
		/// 10008	x-mac-chinesesimp Simplified Chinese (Mac)
		/// </summary>
		private const int smMacChinSimpl = 25;
		/// <summary>
		/// 10006	x-mac-greek Greek (Mac)
		/// </summary>
		private const int smMacGreek = 6;
		/// <summary>
		/// 10004	x-mac-arabic Arabic (Mac)
		/// </summary>
		private const int smMacArabic = 4;
		/// <summary>
		/// 10005	x-mac-hebrew Hebrew (Mac)
		/// </summary>
		private const int smMacHebrew = 5;
		/// <summary>
		/// 1258	x-mac-vietnamese Vietnamese (Mac)
		/// </summary>
		private const int smMacVietnamese = 8;
		/// <summary>
		/// 10021	x-mac-thai Thai (Mac)
		/// </summary>
		private const int smMacThai = 21;
		/// <summary>
		/// 10081	x-mac-turkish Turkish (Mac)
		/// </summary>
		private const int smMacTurkish = 81;
		/// <summary>
		/// 10007	x-mac-cyrillic Cyrillic (Mac)
		/// </summary>
		private const int smMacCyrillic = 7;
		/// <summary>
		/// 10082	x-mac-croatian Croatian (Mac)
		/// </summary>
		private const int smMacCentEuroRoman = 82;
		/// <summary>
		/// 10000	macintosh Western European (Mac)
		/// </summary>
		private const int smMacRoman = 10;
		/// <summary>
		/// 10001	x-mac-japanese Japanese (Mac)
		/// </summary>
		private const int smMacJapanese = 1;
		/// <summary>
		/// 10003	x-mac-korean Korean (Mac)
		/// </summary>
		private const int smMacKorean = 3;
		/// <summary>
		/// 54936	gb18030 Chinese Simplified (GB18030)
		/// </summary>
		private const int smGB2312 = 134;
		/// <summary>
		/// 950		big5 Chinese Traditional (Big5)
		/// </summary>
		private const int smBig5 = 136;
		/// <summary>
		/// 20949	ks_c_5601-1987 Korean Wansung
		/// </summary>
		private const int smWansung = 129;
		/// <summary>
		/// 1361	Johab
		/// </summary>
		private const int smJohab = 130;
		/// <summary>
		/// 437		IBM437 (?)
		/// </summary>
		private const int smOEMUS = 254;
		/// <summary>
		/// 720		(?), хотя есть еще 864 - арабская IBM также существуют вариации 708,709
		/// </summary>
		private const int smOEMArabic = 178;
		/// <summary>
		/// 862		DOS-862
		/// </summary>
		private const int smOEMHebrew = 179;
		/// <summary>
		/// 863		IBM863
		/// </summary>
		private const int smOEMCanFrench = 181;
		/// <summary>
		/// 1253	windows-1253 Greek (Windows)
		/// </summary>
		private const int smOELGreek = 161;
		/// <summary>
		/// 775		IBM775
		/// </summary>
		private const int smOEMBaltic = 186;
		/// <summary>
		/// 1251	windows-1251 Cyrillic (Windows)
		/// </summary>
		private const int smOEMRussian = 204;
		/// <summary>
		/// 861		IBM861
		/// </summary>
		private const int smOEMIcelandic = 222;
		/// <summary>
		/// 860		IBM860
		/// </summary>
		private const int smOEMPortugese = 162;
		/// <summary>
		/// 852		
		/// </summary>
		private const int smOEMNoUmlatHungarian = 238;
		/// <summary>
		/// И тот и тот - смэйлики 
		/// </summary>
		private const int smSymbol = 2;
		/// <summary>
		/// smANSI 0 is the RTF ANSI charset.
		/// </summary>
		private const int smANSI = 0;
		#endregion
	}
}
