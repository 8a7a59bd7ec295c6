/*
 * Drives the Klondike scene through typed commands with SceneTest's Start and Run, then checks the
 * printed board, single piles, the score, PlayerPrefs, the open native dialog and captured console
 * output. A test starts either from a fresh deal, when Start gets no piles, or from a save built
 * out of pile strings. Commands run in order, and Run asserts that each one succeeds.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, driven through the example's scene with its typed commands.
/// </summary>
public class JobTests : SceneTest
{
	/// <summary>
	/// A fresh deal leaves 24 face-down cards in Stock ("##" each) and 28 in the columns, 1+2+…+7.
	/// Column i shows i-1 face-down cards and then one face-up card, so column 3 must read like "##
	/// ## 10H".
	/// </summary>
	static void AssertDealt()
	{
		Assert.Equal(24, Pile("Stock").Split(' ').Count(c => c == "##"));
		for (int i = 1; i <= 7; i++)
			Assert.Matches("^(## ){" + (i - 1) + "}[0-9AJQK]+[CDHS]$", Pile("ColumnBase" + i));
	}

	/// <summary>
	/// Tapping Stock first puts a move on the board, so the "Moves 0" check shows that the redeal
	/// resets the counter. The board captured after the first deal must differ from the one after
	/// the redeal.
	/// </summary>
	[Fact]
	public void NewGameIsDealtAtFirstStartAndFromTheDealDialog()
	{
		Start();
		AssertDealt();
		string first = Board();
		Run("tap Stock", "click NewGame");
		Assert.Contains("[DealDialog open]", Board());
		Run("click Deal");
		AssertDealt();
		Assert.DoesNotContain("[DealDialog open]", Board());
		Assert.Contains("Moves 0", Board());
		Assert.NotEqual(first, Board());
	}

	/// <summary>
	/// The draw3 setting only takes hold on the next deal, so NewGame and Deal follow the set. With
	/// 24 cards drawn three at a time, the first tap and seven more empty Stock. The tap after that
	/// recycles all 24 cards from Reserve.
	/// </summary>
	[Fact]
	public void DrawOneDrawThreeAndTheRecycle()
	{
		Start();
		Run("tap Stock");
		Assert.Single(Pile("Reserve").Split(' '));
		Run("set klondike.draw3 1", "click NewGame", "click Deal", "tap Stock");
		Assert.Equal(3, Pile("Reserve").Split(' ').Length);
		for (int i = 0; i < 7; i++) Run("tap Stock");
		Assert.Equal("", Pile("Stock"));
		Assert.Equal(24, Pile("Reserve").Split(' ').Length);
		Run("tap Stock");
		Assert.Equal("", Pile("Reserve"));
		Assert.Equal(24, Pile("Stock").Split(' ').Length);
	}

	/// <summary>
	/// The save holds face-down KD under AS and face-down 2S under 3D. Tapping AS sends it to a
	/// foundation and turns KD up. 15 is the standard score for this move, reveal included.
	/// </summary>
	[Fact]
	public void TapMakesTheBestMoveAndRevealsTheCardBelow()
	{
		Start("TableauA: #KD AS", "TableauB: #2S 3D");
		Run("tap AS");
		Assert.Equal("AS", Pile("FoundationA"));
		Assert.Equal("KD", Pile("ColumnBase1"));
		Assert.Equal(15, Score());
	}

	/// <summary>
	/// 9H goes onto 10C and carries 8S with it. 8S cannot go onto JD, so it returns as a child of
	/// 9H, sitting 40 units lower.
	/// </summary>
	[Fact]
	public void DragMovesAStackAndAWrongDropGoesBack()
	{
		Start("TableauA: #4C 9H 8S", "TableauB: #5C 10C", "TableauC: JD");
		Run("drag 9H ColumnBase2");
		Assert.Equal("## 10C 9H 8S", Pile("ColumnBase2"));
		Assert.Equal("4C", Pile("ColumnBase1"));
		Run("drag 8S JD");
		Assert.Equal("## 10C 9H 8S", Pile("ColumnBase2"));
		Transform card = GameObject.Find("8S").transform;
		Assert.Equal("9H", card.parent.name);
		Assert.Equal(GameObject.Find("9H").transform.position.y - 40, card.position.y);
	}

	[Fact]
	public void UndoTurnsBackTheCardThatTheMoveFlipped()
	{
		// Undo must turn KD face down again, empty the foundation and take the score back to 0.
		Start("TableauA: #KD AS", "TableauB: #2S 3D");
		Run("tap AS", "click Undo");
		Assert.Equal("## AS", Pile("ColumnBase1"));
		Assert.Equal("", Pile("FoundationA"));
		Assert.Equal(0, Score());
	}

	[Fact]
	public void TimerAndMoveLabelsFollowTheirSetting()
	{
		// The timer stays at 0:00 until the first move and then counts. The label setting takes
		// effect when the settings dialog closes.
		Start();
		Run("wait 2");
		Assert.Contains("Timer 0:00", Board());
		Run("tap Stock", "wait 3");
		Assert.Contains("Timer 0:03", Board());
		Assert.Contains("Moves 1", Board());
		Run("set preferences.showTimeMoves 0", "click Settings", "click CloseSettings");
		Assert.DoesNotContain("Timer", Board());
		Assert.DoesNotContain("Moves", Board());
	}

	// All the cards are up and every foundation needs its king, spades also their queen.
	static readonly string[] NearlyWon = {
		"FoundationA: AC 2C 3C 4C 5C 6C 7C 8C 9C 10C JC QC", "FoundationB: AD 2D 3D 4D 5D 6D 7D 8D 9D 10D JD QD",
		"FoundationC: AH 2H 3H 4H 5H 6H 7H 8H 9H 10H JH QH", "FoundationD: AS 2S 3S 4S 5S 6S 7S 8S 9S 10S JS",
		"TableauA: KC", "TableauB: KD", "TableauC: KH", "TableauD: KS", "TableauE: QS" };

	[Fact]
	public void AutocompleteFromItsPromptToTheWin()
	{
		// QS goes to the spades foundation, which leaves only the four kings, all face up.
		// MobileNativeDialog.Open holds the prompt that appears at that point.
		Start(NearlyWon);
		Run("tap QS");
		Assert.Contains("Autocomplete", MobileNativeDialog.Open.ToString());
		Run("answer yes");
		Assert.Equal(13, Pile("FoundationA").Split(' ').Length);
		Assert.Equal(13, Pile("FoundationD").Split(' ').Length);
		Assert.Contains("Won!", Board());
		Assert.Equal(1, PlayerPrefs.GetInt("klondike.gamesWon"));
	}

	[Fact]
	public void WinUpdatesTheStatsAndTheirLabelsUntilReset()
	{
		// The win takes five moves: QS, three king drags and KS. That matches bestMoves 5, and the
		// four-second wait gives the run a nonzero time. On a first win the current time also
		// becomes the best time. ResetStats zeroes the counters and shows bestScore as "-".
		Start(NearlyWon);
		Run("tap QS", "answer no", "drag KC FoundationA", "drag KD FoundationB", "drag KH FoundationC", "wait 4", "tap KS");
		Assert.Contains("Won!", Board());
		Assert.Equal(1, PlayerPrefs.GetInt("klondike.currentStreak"));
		Assert.Equal(1, PlayerPrefs.GetInt("klondike.longestStreak"));
		Assert.Equal(50, PlayerPrefs.GetInt("klondike.bestStandardScore"));
		Assert.Equal(5, PlayerPrefs.GetInt("klondike.bestMoves"));
		var strings = JALVIBEXGameLogic.GetInstance().GetHighScoreStrings();
		Assert.Equal("50", strings["bestScore"]);
		Assert.Equal(strings["currentTime"], strings["bestTime"]);
		Run("click Stats");
		Assert.Contains("gamesWon 1  gamesLost 0  currentStreak 1", Board());
		Assert.Contains("bestTime " + strings["bestTime"], Board());
		Run("click ResetStats");
		Assert.Contains("gamesWon 0  gamesLost 0  currentStreak 0  longestStreak 0  bestTime 0:00", Board());
		Assert.Equal("-", JALVIBEXGameLogic.GetInstance().GetHighScoreStrings()["bestScore"]);
	}

	[Fact]
	public void NoMovesPromptGivesUpToTheDealDialog()
	{
		// Neither 9C nor 9S can be played anywhere. Four stock taps must not raise the "No Moves
		// Left" prompt, but the fifth must. Answering yes gives up the game, which counts as one
		// loss.
		Start("TableauA: #5C 3H", "Stock: 9C 9S");
		Run("tap Stock", "tap Stock", "tap Stock", "tap Stock");
		Assert.Null(MobileNativeDialog.Open);
		Run("tap Stock");
		Assert.Contains("No Moves Left", MobileNativeDialog.Open.ToString());
		Run("answer yes");
		Assert.Contains("[DealDialog open]", Board());
		Run("click Deal");
		AssertDealt();
		Assert.Equal(1, PlayerPrefs.GetInt("klondike.gamesLost"));
	}

	[Fact]
	public void QuitSavesAndTheNextStartRestores()
	{
		Start();
		Run("tap Stock", "tap Stock", "wait 2");
		string board = Board();
		// The quit command makes Run return false, so the test calls it directly. The Run helper
		// would fail on that result.
		Assert.False(ExampleHost.Run("quit"));
		Assert.True(File.Exists(Path.Combine(dir, "gameState.sav")));
		// The scene is rebuilt in the same folder without a new save, so it loads the save that
		// quit wrote, undo history included. Undoing one of the two draws leaves one card in
		// Reserve.
		EngineHost.UnloadScene();
		KlondikeScene.Build();
		Run("");
		Assert.Equal(board, Board());
		Run("click Undo");
		Assert.Single(Pile("Reserve").Split(' '));
	}

	[Fact]
	public void PauseSaves()
	{
		Start();
		Run("pause");
		Assert.True(File.Exists(Path.Combine(dir, "gameState.sav")));
	}

	[Fact]
	public void SettingsHideTheCrossPromotionButtonAndPauseTheTimer()
	{
		Start();
		// Opening Settings hides the cross-promotion button and stops the timer. The one second
		// before it opened still shows as 0:01 after five more seconds.
		Assert.True(bfgManager.isShowingCcsButton());
		Run("tap Stock", "wait 1", "click Settings");
		Assert.False(bfgManager.isShowingCcsButton());
		Assert.Contains("[SettingsDialog open]", Board());
		Run("wait 5");
		Assert.Contains("Timer 0:01", Board());
		Run("click CloseSettings");
		Assert.True(bfgManager.isShowingCcsButton());
		Assert.DoesNotContain("[SettingsDialog open]", Board());
	}

	[Fact]
	public void PortraitScreenAppliesThePortraitLayout()
	{
		Start();
		string top = Pile("ColumnBase1");
		// In landscape the top card of column 1 sits at x = -600. A 1080×1920 screen switches to
		// portrait and moves Stock and that card.
		Assert.Equal(-600, GameObject.Find(top).transform.position.x);
		Run("screen 1080 1920");
		Assert.Equal(new Vector3(-450, 800), GameObject.Find("Stock").transform.position);
		Assert.Equal(new Vector3(-450, 600), GameObject.Find(top).transform.position);
		Assert.False(JALVIBEXLayoutManager.GetInstance().Orientation.IsLandscape());
	}

	[Fact]
	public void BackKeyClosesTheOpenDialog()
	{
		Start();
		Run("click Stats");
		Assert.Contains("[StatsDialog open]", Board());
		Run("key escape");
		Assert.DoesNotContain("[StatsDialog open]", Board());
	}

	[Fact]
	public void VersionLabelShowsTheAppVersion()
	{
		Start();
		Assert.Contains("Version " + Application.version, Board());
	}

	[Fact]
	public void ConsentStartsTheAdNetworkAndTheFourthDealShowsAnAd()
	{
		// Console output is captured, and the finally block restores it even if the deals throw.
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			Start();
			for (int i = 0; i < 4; i++) Run("click NewGame", "click Deal");
		}
		finally
		{
			Console.SetOut(console);
		}
		string text = log.ToString();
		// The consent call must be logged before the ad network's init. Of four deals, three
		// suppress the ad and one shows it, after which timeScale is back to 1.
		Assert.True(text.IndexOf("IronSource.setConsent(False)") < text.IndexOf("IronSource.init"));
		Assert.Equal(3, PlayerPrefs.GetInt("adsSuppressed"));
		Assert.Single(Regex.Matches(text, "logRewardedVideoSeenWithProviderVideoLocation"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ProductInfoReadsItsJson()
	{
		// priceMicros stays a string, and currency, which the JSON does not give, reads as null.
		ProductInfo info = ProductInfo.GetFromJson("{\"title\":\"No ads\",\"price\":\"$1.99\",\"priceMicros\":\"1990000\"}");
		Assert.Equal("No ads", info.title);
		Assert.Equal("1990000", info.priceMicros);
		Assert.Null(info.currency);
	}
}
