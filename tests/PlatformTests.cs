using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.PPrefs;
using PriveLio;
using PriveLio.Store;
using Xunit;

public class PlatformTests
{
	static void Buy(string productId, List<bool> answers)
	{
		StoreService.ProcessBuyItem(UncleBill.GetShopItemByID(productId), answers.Add);
	}

	// Paid by the test: the hint packs add 5 and 27 hints, only a non-consumable (AdFree, a set)
	// makes the player rich, a product the shop does not list still fails, and the wallet is read
	// back after a restart.
	[Fact]
	public void PaidPurchaseGivesContentsAndIsRichFollows()
	{
		TestGame.Fresh();
		int hints = Wallet.GetItemCount("Hint");
		var offsets = new List<int>();
		Wallet.itemChangedCallback += (item, offset) => offsets.Add(offset);
		var answers = new List<bool>();
		DeviceBilling.AnswerPaid(true);
		try {
			Buy("tier1", answers);
			Buy("tier5", answers);
			Assert.Equal(hints + 32, Wallet.GetItemCount("Hint"));
			Assert.False(UncleBill.IsRich);
			Buy("AdFree", answers);
			Assert.True(UncleBill.IsRich);
			Buy("no_such_product", answers);
			Assert.Equal(new[] { true, true, true, false }, answers);
			Assert.Equal(new[] { 5, 27, 1 }, offsets);

			Wallet.Use("Hint", hints + 33);
			Assert.Equal(hints + 32, Wallet.GetItemCount("Hint"));

			TestGame.Restart();
			Assert.Equal(hints + 32, Wallet.GetItemCount("Hint"));
			Assert.Equal(1, Wallet.GetItemCount("AdFree"));
			Assert.True(UncleBill.IsRich);
		} finally {
			DeviceBilling.AnswerPaid(false);
		}
	}

	// Restore gives back the bought non-consumables the wallet lacks, once, and never consumables;
	// a restore that finds nothing still succeeds.
	[Fact]
	public void RestoreGivesBackMissingNonConsumables()
	{
		TestGame.Fresh();
		var answers = new List<bool>();
		StoreService.ProcessRestoreAllPurchases(answers.Add);
		DeviceBilling.AnswerPaid(true);
		try {
			Buy("morepackage1", answers);
			Buy("tier1", answers);
			int hints = Wallet.GetItemCount("Hint");
			Wallet.Use("morepackage1", 1);
			Assert.False(UncleBill.IsRich);

			StoreService.ProcessRestoreAllPurchases(answers.Add);
			StoreService.ProcessRestoreAllPurchases(answers.Add);
			Assert.Equal(new[] { true, true, true, true, true }, answers);
			Assert.Equal(1, Wallet.GetItemCount("morepackage1"));
			Assert.Equal(hints, Wallet.GetItemCount("Hint"));
			Assert.True(UncleBill.IsRich);
		} finally {
			DeviceBilling.AnswerPaid(false);
		}
	}

	static long Best(string board, TimeScope scope)
	{
		ILeaderboard lb = Social.CreateLeaderboard();
		lb.id = board;
		lb.timeScope = scope;
		bool done = false;
		lb.LoadScores(success => done = success);
		for (int i = 0; i < 3 && !done; i++) Engine.Frame();
		Assert.True(done);
		return lb.scores.Length > 0 ? lb.scores[0].value : -1;
	}

	// The platform's data: after sign-in the reported star totals show per time scope (an older, higher
	// score counts only for all time) and stay after a restart; a cleared and perfect pack reports
	// its achievements, the levels of two packs the global one, and its record is marked once the platform confirms.
	[Fact]
	public void ReportedScoreAndPackAchievementShowOnPPrefsPlatform()
	{
		TestGame.Fresh();
		Social.Active = Singleton<PPrefsSocialPlatform>.Instance;
		bool signedIn = false;
		Platform.InitSocialPlatform(true, ok => signedIn = ok);
		Assert.True(signedIn && Social.localUser.authenticated);

		string board = PriveLio.Context.SocialPlatformBase.GetLeaderboards()[0].id;
		PlayerPrefs.SetString("pprefs_score_" + board, DateTime.Now.AddDays(-10).Ticks + ":40");
		LeaderBoardReporter.Report(12);
		LeaderBoardReporter.Report(7);
		Assert.Equal(40, Best(board, TimeScope.AllTime));
		Assert.Equal(12, Best(board, TimeScope.Week));
		TestGame.Restart();
		Social.Active = Singleton<PPrefsSocialPlatform>.Instance;
		Assert.Equal(12, Best(board, TimeScope.Today));

		Data.Package[] packages = DataContainer<Data.Root>.Data.packageTables.packages;
		Data.Package package = packages[0];
		foreach (Data.Package p in new[] { package, packages[1] }) {
			foreach (Data.Level level in p.levelTables.levels)
				level.record.best = level.flows.Length;
			p.SyncStatistics();
		}
		var completed = new List<string>();
		Social.LoadAchievements(list => { foreach (var a in list) if (a.completed) completed.Add(a.id); });
		Assert.Contains(package.clear, completed);
		Assert.Contains(package.perfect, completed);
		Assert.Contains(DataContainer<Data.Root>.Data.packageTables.achievements[0].clear, completed);
		Assert.True(package.record.isClear && package.record.isPerfect);
		bool unknownAccepted = true;
		Social.ReportProgress("no_such_achievement", 100, ok => unknownAccepted = ok);
		Assert.False(unknownAccepted);
	}
}
