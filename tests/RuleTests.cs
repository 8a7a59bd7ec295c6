/*
 * Checks the scoring modes, the stock-pass rules, no-moves detection, the fallback from unreadable
 * saves and time formatting. Start's first argument sets the saved score type, which in these
 * tests is 0 for no score, 1 for standard and 2 for Vegas.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class RuleTests : SceneTest
{
	[Fact]
	public void StandardScoresTheRevealAndTime()
	{
		Start("TableauA: #KD AS", "TableauB: #2S 3D");
		// The standard score falls from 15 to 13 after 10.1 seconds. Score type 0 removes the
		// Score label.
		Run("tap AS", "wait 10.1");
		Assert.Equal(13, Score());
		Run("set klondike.scoreType 0", "click NewGame", "click Deal");
		Assert.DoesNotContain("Score", ExampleHost.Board());
	}

	[Fact]
	public void RestoredGameWithoutScoreKeepsItHidden()
	{
		Start(0, false, "TableauA: #KD AS");
		Assert.DoesNotContain("Score", Board());
	}

	[Fact]
	public void VegasStartsAtMinus52WithoutRevealBonusOrTimePenalty()
	{
		// In Vegas the same tap gives 5 and holds through the wait, and a new deal starts at -52.
		Start(2, false, "TableauA: #KD AS", "TableauB: #2S 3D");
		Run("tap AS", "wait 10.1");
		Assert.Equal(5, Score());
		Run("set klondike.scoreType 2", "click NewGame", "click Deal");
		Assert.Equal(-52, Score());
	}

	[Fact]
	public void DrawOneRecycleCostsAHundredClampedToTheScore()
	{
		// After the ace, the score of 15 would drop by 100 on the recycle, but it stops at 0.
		// Stock holds the one recycled face-down card.
		Start("TableauA: #KD AS", "TableauB: #2S 3D", "Stock: 9C");
		Run("tap AS", "tap Stock", "tap Stock");
		Assert.Equal("##", Pile("Stock"));
		Assert.Equal(0, Score());
	}

	[Fact]
	public void VegasDrawOneAllowsASinglePass()
	{
		// In Vegas draw-one mode, a third tap leaves Stock empty and does not recycle.
		Start(2, false, "TableauA: #5C 3H", "Stock: 9C 9S");
		Run("tap Stock", "tap Stock", "tap Stock");
		Assert.Equal("", Pile("Stock"));
		Assert.Equal("9S 9C", Pile("Reserve"));
	}

	[Fact]
	public void PlayableReserveCardIsNotStuck()
	{
		// Either nine can go onto 10D, so the no-moves prompt must not appear.
		Start("TableauA: #5C 3H", "TableauB: #KS 10D", "Stock: 9C 9S");
		Run("tap Stock", "tap Stock", "tap Stock", "tap Stock", "tap Stock");
		Assert.Null(MobileNativeDialog.Open);
	}

	[Fact]
	public void SaveNamingAnOutsideTypeOrTruncatedIsPassedOverForANewDeal()
	{
		// A Hashtable save and a real save cut to 300 bytes both lead to a fresh deal.
		Directory.CreateDirectory(dir);
		string file = Path.Combine(dir, "gameState.sav");
		using (FileStream fs = File.Create(file))
			new BinaryFormatter().Serialize(fs, new Hashtable());
		Start();
		Assert.Equal(24, Pile("Stock").Split(' ').Length);
		Start("TableauA: #KD AS");
		File.WriteAllBytes(file, File.ReadAllBytes(file)[..300]);
		Start();
		Assert.Equal(24, Pile("Stock").Split(' ').Length);
		Assert.Contains("Moves 0", Board());
	}

	[Fact]
	public void FormatTimeShowsHoursOnlyPastAnHour()
	{
		// Minutes are not split off into hours at exactly 3600 seconds. 3725 seconds splits into 1
		// h 2 min 5 s, shown as "1:2:05".
		Assert.Equal("0:59", JALVIBEXTimer.FormatTime(59));
		Assert.Equal("60:00", JALVIBEXTimer.FormatTime(3600));
		Assert.Equal("1:2:05", JALVIBEXTimer.FormatTime(3725));
	}
}
