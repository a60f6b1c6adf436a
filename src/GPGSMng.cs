using System;
using System.Collections.Generic;
using System.Text;
using GoogleMobileAds.Api;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

/// <summary>
/// The game's wrapper for Google Play Games (sign-in, achievements, the saved game in the cloud)
/// and AdMob (the banner and the interstitial). It signs in by itself when it starts.
/// </summary>
public class GPGSMng : Singleton<GPGSMng> {

	const string saveFileName = "progress";
	const string bannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";
	const string interstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	public bool bLogin;
	// Called once a LoadFromCloud has finished, with whether it read the saved game.
	public Action<bool> loadSuccess;

	BannerView bannerView;
	InterstitialAd interstitialAd;

	void Start () {
		InitializeGPGS ();
		LoginGPGS ();
	}

	public void InitializeGPGS () {
		PlayGamesPlatform.Activate ();
	}

	public void LoginGPGS () {
		Social.localUser.Authenticate ((bool success) => {
			bLogin = success;
		});
	}

	public void LogoutGPGS () {
		PlayGamesPlatform.Instance.SignOut ();
		bLogin = false;
	}

	public bool CheckLogin () {
		return Social.localUser.authenticated;
	}

	public string GetNameGPGS () {
		return Social.localUser.userName;
	}

	public Sprite GetImageGPGS () {
		Texture2D image = Social.localUser.image;
		if (image == null) {
			return null;
		}
		return Sprite.Create (image, new Rect (0, 0, image.width, image.height), new Vector2 (0.5f, 0.5f), 100);
	}

	public void PostAchievement (string id) {
		Social.ReportProgress (id, 100.0, (bool success) => { });
	}

	public void ShowAchievementPanel () {
		Social.ShowAchievementsUI ();
	}

	/// <summary>
	/// The PlayerPrefs keys that make up the player's progress: cleared stages and zones, saved
	/// boards, chapter keys and the counters.
	/// </summary>
	List<string> ProgressKeys () {
		List<string> keys = new List<string> { "Coin", "AdOff", "CurChapter", "ClearCount", "FirstStart" };
		for (int chapter = 1; chapter <= 30; chapter++) {
			keys.Add (chapter + "_Ch");
			keys.Add (chapter + "_Clr");
		}
		foreach (KeyValuePair<string, DataBase.MapData> map in Singleton<DataBase>.GetInstance.mapData) {
			keys.Add (map.Key);
			keys.Add ("Save_" + map.Key);
			if (map.Value.bigMap) {
				int zoneNum = map.Value.width * map.Value.height / (map.Value.size * map.Value.size);
				for (int zone = 1; zone <= zoneNum; zone++) {
					keys.Add (map.Key + "_" + zone);
					keys.Add ("Save_" + map.Key + "_" + zone);
				}
			}
		}
		return keys;
	}

	void ShowSaveData (string text) {
		GPGSDataBase db = FindObjectOfType<GPGSDataBase> ();
		if (db != null) {
			db.saveData = text;
		}
	}

	/// <summary>
	/// Saves the progress for the signed-in player as "key=value" lines; saved boards are strings,
	/// every other key an int. Nothing happens while no player is signed in.
	/// </summary>
	public void SaveToCloud () {
		if (!CheckLogin ()) {
			return;
		}
		StringBuilder data = new StringBuilder ();
		foreach (string key in ProgressKeys ()) {
			if (PlayerPrefs.HasKey (key)) {
				string value = key.StartsWith ("Save_") ? PlayerPrefs.GetString (key) : PlayerPrefs.GetInt (key).ToString ();
				data.Append (key).Append ('=').Append (value).Append ('\n');
			}
		}
		string text = data.ToString ();
		ShowSaveData (text);
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution (saveFileName, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata game) => {
				if (status == SavedGameRequestStatus.Success) {
					PlayGamesPlatform.Instance.SavedGame.CommitUpdate (game, new SavedGameMetadataUpdate.Builder ().Build (),
						Encoding.UTF8.GetBytes (text), (SavedGameRequestStatus s, ISavedGameMetadata g) => { });
				}
			});
	}

	/// <summary>
	/// Returns false while no player is signed in. Otherwise it starts reading the player's saved
	/// game and returns true; when the read ends, the saved keys are written into PlayerPrefs and
	/// loadSuccess is called.
	/// </summary>
	public bool LoadFromCloud () {
		if (!CheckLogin ()) {
			return false;
		}
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution (saveFileName, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata game) => {
				if (status != SavedGameRequestStatus.Success) {
					LoadEnd (false);
					return;
				}
				PlayGamesPlatform.Instance.SavedGame.ReadBinaryData (game, (SavedGameRequestStatus s, byte[] bytes) => {
					if (s == SavedGameRequestStatus.Success) {
						ApplySaveData (Encoding.UTF8.GetString (bytes));
					}
					LoadEnd (s == SavedGameRequestStatus.Success);
				});
			});
		return true;
	}

	void ApplySaveData (string text) {
		ShowSaveData (text);
		foreach (string line in text.Split ('\n')) {
			int split = line.IndexOf ('=');
			if (split <= 0) {
				continue;
			}
			string key = line.Substring (0, split);
			string value = line.Substring (split + 1);
			if (key.StartsWith ("Save_")) {
				PlayerPrefs.SetString (key, value);
			} else {
				PlayerPrefs.SetInt (key, int.Parse (value));
			}
		}
		PlayerPrefs.Save ();
		if (Singleton<DataBase>.GetInstance.coinView != null) {
			Singleton<DataBase>.GetInstance.coinView.NumChage (PlayerPrefs.GetInt ("Coin"));
		}
	}

	void LoadEnd (bool success) {
		if (loadSuccess != null) {
			loadSuccess (success);
		}
	}

	void AdmobInit () {
		if (bannerView != null) {
			return;
		}
		bannerView = new BannerView (bannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
		bannerView.LoadAd (new AdRequest.Builder ().Build ());
		interstitialAd = new InterstitialAd (interstitialAdUnitId);
		interstitialAd.LoadAd (new AdRequest.Builder ().Build ());
	}

	/// <summary>
	/// Shows the banner, unless ads were bought off (AdOff 1).
	/// </summary>
	public void AdmobOn () {
		AdmobInit ();
		if (PlayerPrefs.GetInt ("AdOff") == 1) {
			bannerView.Hide ();
		} else {
			bannerView.Show ();
		}
	}

	public void AdmobOff () {
		AdmobInit ();
		bannerView.Hide ();
	}

	/// <summary>
	/// Shows an interstitial, unless ads were bought off; the seconds and clears counted towards
	/// the next one start again from 0.
	/// </summary>
	public void ShowInterstitialAd () {
		AdmobInit ();
		if (PlayerPrefs.GetInt ("AdOff") == 1 || !interstitialAd.IsLoaded ()) {
			return;
		}
		interstitialAd.Show ();
		Singleton<DataBase>.GetInstance.adTimeCount = 0;
		Singleton<DataBase>.GetInstance.adClearCount = 0;
		interstitialAd = new InterstitialAd (interstitialAdUnitId);
		interstitialAd.LoadAd (new AdRequest.Builder ().Build ());
	}
}
