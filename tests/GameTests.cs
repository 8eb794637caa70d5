/*
 * Tests the rhythm game end to end by building its scene, feeding text commands through
 * Commands.Run and checking the console text, PlayerPrefs and static scores they leave behind. The
 * constructor resets saves, scores, the quit flag and billing's static listeners, callbacks and
 * purchases, then sends console output into one StringWriter, and Run returns only what its batch
 * of commands added. Start builds the scene and runs 40 frames, and Play then clicks a song and
 * waits 45 more. TapNext, PlayUntil and PlayRound steer play by tapping the lowest unused note at
 * screen height 100. Parallel tests are turned off for the assembly because all this state is
 * static.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, then the rules that the jobs rest on. Each starts from the example's scene with
/// empty saves and zeroed scores, drives it with the example's commands and reads what is shown
/// and printed.
/// </summary>
public class GameTests {

	/// <summary>
	/// Every test's printed output gathers here; Run slices out its own part by length, so nothing
	/// is ever cleared.
	/// </summary>
	private readonly StringWriter output = new StringWriter();

	public GameTests(){
		// xUnit makes a new instance for each test, so this constructor is the per-test reset;
		// with all prefs deleted, saved totals, stars, opened songs and the Ads flag read as 0
		// until a test sets them.
		PlayerPrefs.DeleteAll();
		StaticUserData.score = StaticUserData.total_score = 0;
		// EscapeQuits sets this flag, so it is cleared for the tests that follow.
		Application.isQuitting = false;
		// Billing's state lives for the whole process, as on a device; each test starts it anew.
		typeof(GoogleBillingManager).GetField("ListnersAdded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// Nulling these delegates keeps handlers attached during an earlier test's scene from
		// firing again beside the new scene's.
		AndroidInAppPurchaseManager.ActionProductPurchased = AndroidInAppPurchaseManager.ActionProductConsumed = null;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished = AndroidInAppPurchaseManager.ActionRetrieveProducsFinished = null;
		// With purchases emptied, only a test that adds one before Start, as
		// AdsStayOffOnceRemovedOrRestored does, sees a restored purchase.
		AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Clear();
		Console.SetOut(output);
	}

	static PlayMap Map => Core.GetInstance().mc_PlayMap;
	/// <summary>
	/// Null when every note in work is used, which PlayUntil waits out one frame at a time.
	/// </summary>
	static NodeData Next => Map.listNodesInWork.Find(n => !n.isUse);
	/// <summary>
	/// The round counts as over exactly while the game-over panel is active.
	/// </summary>
	static bool Over => Core.GetInstance().mc_GameOver_GUI.gameObject.activeSelf;

	string Start(){
		GameScene.Build();
		// The 40 frames let start-up output, such as the analytics and billing lines, land in the
		// returned text.
		return Run("frames 40");
	}

	string Run(params string[] _commands){
		// Example: if earlier commands wrote 120 characters and these write 30, Substring(120)
		// returns just those 30.
		int from = output.GetStringBuilder().Length;
		foreach (string command in _commands) {
			Commands.Run(command);
		}
		return output.ToString().Substring(from);
	}

	void Play(int _song){
		Start();
		// The 45 frames cover the fade into play, which is half done after 9 frames and finished
		// by 49.
		Run("click Core.Play_btn " + _song, "frames 45");
	}

	// Waits for the lowest unplayed note to reach screen height 100, lifts the finger and taps it
	// there; returns what the tap's frame printed.
	string TapNext(){
		// Capped at 600 frames; if the note never gets down to 100, the tap still goes to its
		// current x.
		for (int i = 0; i < 600 && Camera.main.WorldToScreenPoint(Next.transform.position).y > 100; i++) {
			Run("frames 1");
		}
		// Lifting the finger first ends any hold left from the previous tap, so this tap starts a
		// new touch.
		Run("release");
		return Run("tap " + Camera.main.WorldToScreenPoint(Next.transform.position).x + " 100");
	}

	// Taps each note as it comes until _done holds or the round ends, for at most 1000 steps.
	void PlayUntil(Func<bool> _done){
		// Checks _done before Over on every step, so a goal reached on the round's last frame
		// still stops the loop first.
		for (int i = 0; i < 1000 && !_done() && !Over; i++) {
			if(Next == null){
				Run("frames 1");
			}else{
				TapNext();
			}
		}
	}

	// Plays the first song's first _taps notes, then taps beside the next one.
	void PlayRound(int _taps){
		Play(0);
		for (int i = 0; i < _taps; i++) {
			TapNext();
		}
		// Tapping at 479,799, away from the lowest note, ends the round, so callers start from the
		// game-over panel.
		Run("release", "tap 479 799");
	}

	[Fact]
	public void StartShowsSavedMenuAndStartsServices(){
		// Saved before Start so the menu reads a total of 15 and two stars for song 0.
		PlayerPrefs.SetInt("total_score", 15);
		PlayerPrefs.SetInt("song_stars_0", 2);
		string start = Start();
		string screen = Run("show");
		Assert.Contains("analytics: start tracking", start);
		Assert.Contains("analytics: timing App Started 0", start);
		Assert.Contains("billing: load store", start);
		Assert.Contains("interstitial: load", start);
		Assert.Contains("text total_score: 15", screen);
		// Exactly two star images sit between song 0's name and song 1, matching the saved count.
		Assert.Contains("text song_0_name: Twinkle Star\nimage song_0_star_1\nimage song_0_star_2\ntext song_1", screen);
		Assert.Contains("image song_1_lock", screen);
		Assert.DoesNotContain("image song_0_lock", screen);
		Assert.Matches("image banner_2: (deepfish|starjump)_icon", screen);
		Assert.Contains("text fps: 60 fps", screen);
		// The list's object can wake after the menu's, before any list is set up.
		typeof(URLController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		GameScene.Build();
		// Toggling the first URLController's object shows that banner_2 follows its active state,
		// one frame later.
		GameObject list = ((Component)UnityEngine.Object.FindObjectsOfType(typeof(URLController))[0]).gameObject;
		list.SetActive(false);
		Assert.DoesNotContain("image banner_2", Run("frames 1", "show"));
		list.SetActive(true);
		Assert.Contains("image banner_2", Run("frames 1", "show"));
	}

	[Fact]
	public void PlayLaysSongBehindFade(){
		Start();
		// No frames run here, so the click sound and analytics event are printed by the click
		// itself.
		string click = Run("click Core.Play_btn 0");
		Assert.Contains("sound: MENU_CLICK", click);
		Assert.Contains("analytics: event Events/Song best popular/Twinkle Star", click);
		string fading = Run("frames 9", "show");
		Assert.Contains("image fader alpha 0.5", fading);
		Assert.Contains("text song_0_name", fading);
		string screen = Run("frames 40", "show");
		// Lanes are 120 pixels apart: lane 0 at x 60, lane 1 at x 180; the K_0.5 hold spans 400
		// pixels where the single note spans 200.
		Assert.Contains("note L_0.5 lane 0 x 60 y 0..200\nnote K_0.5 lane 1 x 180 y 200..600", screen);
		Assert.DoesNotContain("song_0_name", screen);
		Assert.Contains("text score: 0", screen);
		Assert.Contains("image fader alpha 0\n", screen);
	}

	[Fact]
	public void TapScoresSoundsAndFadesSingleNote(){
		Play(0);
		// A single note prints both of its sounds within the tap's own frame.
		Assert.Equal("sound: C4\nsound: C3\n", TapNext());
		string screen = Run("frames 15", "show");
		Assert.Contains("text score: 1", screen);
		Assert.Matches("note L_0.5 lane 0 .* alpha 0\n", screen);
		Assert.Contains("camera 1.07", screen);
	}

	// Song 0 holds a K_0.5 with 2 points, a KL_0.5 with 3 and a J_0.5 with 4, one of them "empty".
	[Fact]
	public void HoldScoresAtPointsAndTakesBonusByType(){
		Play(0);
		(string cod, string sounds, int points, int bonus)[] listHolds = {
			("K_0.5", "C4 C3 E3 G3 E3", 2, 3),
			("KL_0.5", "G4 C3 E3 G3 C4", 3, 5),
			("J_0.5", "C4 E4 G4 C3 E3 G3 C4", 4, 7)
		};
		foreach ((string cod, string sounds, int points, int bonus) in listHolds) {
			// Taps through the earlier notes until the hold with this code is the next one.
			PlayUntil(() => Next?.cod_id == cod);
			int score = StaticUserData.score;
			string hold = TapNext();
			// A hold's sounds come over several frames, so up to 150 frames are gathered until its
			// bonus effect prints.
			for (int i = 0; i < 150 && !hold.Contains("num_effect"); i++) {
				hold += Run("frames 1");
			}
			Assert.Equal("sound: " + sounds.Replace(" ", "\nsound: ") + "\neffect: num_effect_" + bonus + "\n", hold);
			// Worked for K_0.5: the score rises by 1 for the tap, 2 hold points and a bonus of 3,
			// so 6 in all.
			Assert.Equal(score + 1 + points + bonus, StaticUserData.score);
		}
	}

	[Fact]
	public void CameraClimbsTilesLeapfrogAndPassedNotesMakeWay(){
		Play(0);
		NodeData first = Next;
		TapNext();
		Assert.Contains("camera 4\n", Run("frames 59", "show"));
		PlayUntil(() => Camera.main.transform.position.y > 21);
		MoveCamera move = Core.GetInstance().mc_MoveCamera;
		// Summing both tiles' y checks where the pair sits after leapfrogging without fixing which
		// tile is on top.
		Assert.Equal(50, move.listBgs[0].position.y + move.listBgs[1].position.y);
		Assert.DoesNotContain(first, Map.listNodesInWork);
		Assert.False(first.gameObject.activeInHierarchy);
		// The last note in work still lies more than 5 units above the camera, so notes keep
		// coming ahead.
		Assert.True(Map.listNodesInWork[Map.listNodesInWork.Count - 1].top_point.position.y > Camera.main.transform.position.y + 5);
	}

	[Fact]
	public void PassedNoteEndsRoundAndBanksScore(){
		Play(0);
		TapNext();
		string miss = "";
		// After the first tap nothing is tapped, so frames run until the next note goes by and the
		// panel opens, for at most 1000 frames.
		for (int i = 0; i < 1000 && !Over; i++) {
			miss += Run("frames 1");
		}
		string screen = Run("show");
		Assert.Contains("effect: effect_note_miss(Clone)", miss);
		Assert.Contains("text over_song: Twinkle Star", screen);
		Assert.Contains("text over_score: 1", screen);
		Assert.DoesNotContain("over_star", screen);
		// The round's single point is banked into the saved total.
		Assert.Equal(1, PlayerPrefs.GetInt("total_score"));
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(FXAutoDestroy)));
		Run("frames 61");
		// The one miss effect has destroyed itself within 61 frames.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(FXAutoDestroy)));
	}

	[Fact]
	public void NormalSongEndsWithThreeStarsAndArcadeComesRoundFaster(){
		Play(0);
		PlayUntil(() => false);
		string screen = Run("show");
		Assert.Contains("image over_star_3", screen);
		// 14 taps, 2 + 3 + 4 hold points, bonuses 3 + 5 + 7.
		Assert.Contains("text over_score: 38", screen);
		// Returns to the menu and starts song 2, whose round keeps going while it speeds up.
		Run("click Core.BackTomenu_btn", "frames 45", "click Core.Play_btn 2", "frames 45");
		PlayUntil(() => Map.GetAccelerator() == 2);
		Assert.False(Over);
		// At an accelerator of 2 the round is still on and the camera moves at 6 speed beats.
		Assert.Equal(6, Core.GetInstance().mc_MoveCamera.GetSpeedBeats());
	}

	[Fact]
	public void RetryPlaysSameSongFromStart(){
		PlayRound(1);
		string screen = Run("click Core.Ratry_btn", "frames 45", "show");
		Assert.Contains("text score: 0", screen);
		// Retry restarts song 0 with its first note back in place, the score at 0 and the camera
		// at 0.
		Assert.Contains("note L_0.5 lane 0 x 60 y 0..200\n", screen);
		Assert.Contains("camera 0\n", screen);
		Assert.DoesNotContain("over_song", screen);
	}

	[Fact]
	public void BackShowsUpdatedMenuAndInterstitialEverySecondTime(){
		PlayRound(5);
		string back = Run("click Core.BackTomenu_btn", "frames 60", "show");
		Assert.Contains("text total_score: 10", back);
		Assert.Contains("image song_0_star_1\ntext song_1", back);
		Assert.DoesNotContain("note ", back);
		// The first return to the menu shows an interstitial and the next return does not.
		Assert.Contains("interstitial: show", back);
		Run("click Core.Play_btn 0", "frames 45", "tap 479 799");
		Assert.DoesNotContain("interstitial: show", Run("click Core.BackTomenu_btn", "frames 60"));
	}

	[Fact]
	public void BuyingSongTakesPointsOpensItAndSaves(){
		PlayerPrefs.SetInt("total_score", 50);
		Start();
		// Song 1 costs 30 here: 50 drops to 20, while a total of 29 stays untouched in
		// StoreBuyWithoutEnoughPointsChangesNothing.
		string screen = Run("click Core.StoreBuy 1", "show");
		Assert.Contains("text total_score: 20", screen);
		Assert.DoesNotContain("song_1_lock", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("song_open_1"));
		Assert.Equal(20, PlayerPrefs.GetInt("total_score"));
	}

	[Fact]
	public void RemoveAdsPurchaseAnswersUnpaidSoAdsStay(){
		Start();
		// Billing answers unpaid, so the Ads pref stays 0 and interstitials still show.
		Assert.Contains("billing: purchase remove_ad: unpaid", Run("click Core.RemoveAd_btn", "frames 2"));
		Assert.Equal(0, PlayerPrefs.GetInt("Ads"));
		Assert.Contains("interstitial: show", Run("click GoogleAdMobManager.ShowInterstitialAd"));
	}

	[Fact]
	public void ShareSendsTotalScoreInSystemLanguage(){
		PlayerPrefs.SetInt("total_score", 42);
		Start();
		Assert.Matches("share: My best score \\| .* 42 https://", Run("click Core.SocialShare_btn"));
		CultureInfo culture = CultureInfo.CurrentUICulture;
		// The UI culture chooses the share text's language; the finally restores it so later tests
		// keep the default.
		CultureInfo.CurrentUICulture = new CultureInfo("be-BY");
		try {
			Assert.Matches("share: Мой рекорд \\| Мой рекорд .* 42 https://", Run("click Core.SocialShare_btn"));
		} finally {
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void LikeAndMoreGamesOpenStorePages(){
		Start();
		string like = Run("click Core.Like_btn");
		Assert.Contains("sound: MENU_CLICK\nanalytics: event Events/Like_btn/click\nopen url: market://details?id=", like);
		string more = Run("click Core.MoreGame_btn");
		Assert.Contains("sound: MENU_CLICK\nanalytics: event Events/MoreGame_btn/click\nopen url: market://search?q=pub:SmallGameTeam", more);
	}

	[Fact]
	public void BannerClickOpensItsGame(){
		Start();
		// The banner sprite's name without _icon gives the game id used in the store link.
		string game = Core.GetInstance().mc_Menu_GUI.banner_2.sprite.name.Replace("_icon", "");
		string url = "market://details?id=com.smallgameteam." + game;
		Assert.Equal("analytics: event Events/Bunner_btn/" + url + "\nopen url: " + url + "\n", Run("click Menu_GUI.ClickToAds 0"));
	}

	[Fact]
	public void AdMobManagerShowsHidesAndDestroysBannerAndShowsInterstitial(){
		Start();
		string ads = Run("click GoogleAdMobManager.CreateBannerCustomPos 10 20", "click GoogleAdMobManager.BannerShow", "click GoogleAdMobManager.BannerHide", "click GoogleAdMobManager.BannerDestrouy", "click GoogleAdMobManager.ShowInterstitialAd");
		// The backreference makes all four banner lines carry the same banner number.
		Assert.Matches("banner (\\d+): created at 10,20 MEDIUM_RECTANGLE\nbanner \\1: show\nbanner \\1: hide\nbanner \\1: destroyed\ninterstitial: show", ads);
	}

	[Fact]
	public void EscapeQuits(){
		Start();
		Assert.Equal("quit\n", Run("key escape"));
		Assert.True(Application.isQuitting);
	}

	[Fact]
	public void SavesAreBackAfterRestart(){
		PlayerPrefs.SetInt("total_score", 40);
		// Worked total: 40, less 30 for song 1, plus the round's 10 comes to the 20 shown after
		// the restart.
		Start();
		Run("click Core.StoreBuy 1");
		PlayRound(5);
		Start();
		string screen = Run("show");
		Assert.Contains("text total_score: 20", screen);
		Assert.DoesNotContain("song_1_lock", screen);
		Assert.Contains("image song_0_star_1\ntext song_1", screen);
	}

	[Fact]
	public void TapOffLowestNoteEndsRoundOnlyInPlay(){
		Start();
		// On the menu a tap prints no effect and ends nothing.
		Assert.DoesNotContain("effect", Run("tap 60 100"));
		Run("click Core.Play_btn 0", "frames 45");
		// The lowest note is in lane 0 at x 60, so a tap at x 180 misses it and ends the round.
		Assert.Contains("effect: effect_finger_miss(Clone)", Run("tap 180 300"));
		Assert.True(Over);
		// Once the round is over, further taps print no effect.
		Assert.DoesNotContain("effect", Run("release", "tap 60 100"));
	}

	[Fact]
	public void ReleasingHoldEarlyScoresNoMore(){
		Play(0);
		TapNext();
		TapNext();
		// The second note is the K_0.5 hold; held fully the score would reach 7 (1, then 1 + 2 +
		// 3), so 3 shows scoring stopped at release.
		Run("frames 10", "release", "frames 80");
		Assert.Equal(3, StaticUserData.score);
	}

	[Fact]
	public void CascadesSoundOneAfterAnotherChordsAtOnce(){
		Play(0);
		TapNext();
		TapNext();
		Assert.Equal("sound: G4\nsound: C3\n", TapNext());
		// The third note's cascade plays its next sounds 12 frames apart instead of all at once.
		Assert.Equal("sound: D5\nsound: E3\n", Run("frames 12"));
		Assert.Equal("sound: G3\n", Run("frames 12"));
		// A chord prints all three sounds in the tap's frame.
		Assert.Equal("sound: G4\nsound: C3\nsound: E3\n", TapNext());
		// A decimal-comma locale reads the cascade's delay as written.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under a decimal-comma culture the cascade keeps the same 12-frame timing.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			Play(0);
			TapNext();
			TapNext();
			TapNext();
			Assert.Equal("sound: D5\nsound: E3\n", Run("frames 12"));
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ArcadeSpeedShortensCascade(){
		Play(2);
		Note first = Next.mc_Note;
		// At normal speed the first note's cascade has not reached E3 within 10 frames.
		Assert.DoesNotContain("E3", TapNext() + Run("frames 10"));
		PlayUntil(() => Map.GetAccelerator() > 0 && Next.mc_Note == first);
		Assert.Same(first, Next.mc_Note);
		// Once sped up, the same note, come round again, reaches E3 within 10 frames.
		Assert.Contains("E3", TapNext() + Run("frames 10"));
	}

	[Fact]
	public void StoreBuyWithoutEnoughPointsChangesNothing(){
		PlayerPrefs.SetInt("total_score", 29);
		Start();
		string screen = Run("click Core.StoreBuy 1", "show");
		Assert.Contains("text total_score: 29", screen);
		Assert.Contains("image song_1_lock", screen);
		Assert.Equal(0, PlayerPrefs.GetInt("song_open_1"));
	}

	[Fact]
	public void AdsStayOffOnceRemovedOrRestored(){
		// A remove-ads purchase already in the inventory at Start counts as restored and sets the
		// Ads pref to 1.
		AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Add(new GooglePurchaseTemplate { SKU = GoogleBillingManager.PURCHAS_REMOVE_ADS });
		Start();
		Assert.Equal(1, PlayerPrefs.GetInt("Ads"));
		Assert.DoesNotContain(": show", Run("click GoogleAdMobManager.ShowInterstitialAd", "click GoogleAdMobManager.CreateBannerCustomPos 0 0", "click GoogleAdMobManager.BannerShow"));
		// With ads removed, a second Start does not load an interstitial.
		Assert.DoesNotContain("interstitial: load", Start());
	}
}
