/*
 * Holds the fixed server paths, the PlayerPrefs key and the hashing used by the cross-promotion
 * code, plus getters that read the device language, OS and store from helpers on every access.
 */
using System;
using UnityEngine;

using Alvario.Helper;

namespace Alvario.Modules.Crosspromotion2
{
  public class CrossPromotionStatic
	{
		public const string    ApiUrl          = "https://m.crosspromo.example/";
		public const string    ApiController   = "crosspromo";
		public const string    WebViewPath     = "promo/index.html";
		public const string    Secret          = "YOUR_CROSSPROMO_SECRET";
    public const string    UserAgent       = "alvario-crosspromo";
		public const string    PlayerPrefsKey  = "CrosspromoInstalls";
		
		public static string Language
		{ 
			get 
			{ 
        // Lowercased, so the language code is always sent in lower case.
        return Alvario.Languages.AlvarioLanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower();
      }
		}
		
		public static string OS
		{
			get { return Alvario.Helper.OsAndStoreHelper.OS;}
		}
		
    public static AppStoreObject AppStore
		{
			get { return Alvario.Helper.OsAndStoreHelper.AppStore;}
		}
		
		public static string CalculateHash(string input)
		{
			#pragma warning disable 618
      // SHA-1 of the input's ASCII bytes, returned as 40 lowercase hex characters with no dashes;
      // a new hasher is created on each call.
      return BitConverter.ToString(new System.Security.Cryptography.SHA1Managed().ComputeHash(System.Text.Encoding.ASCII.GetBytes(input))).Replace("-", string.Empty).ToLower();
			#pragma warning restore 618
		}
	}
}
