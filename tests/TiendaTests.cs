/*
 * Drives the store panel and the in-game reward forms through Juego.Do command strings, then
 * checks goldens, flags and panel states on naveCtrlr. Tienda opens the store and Promo submits a
 * code. Purchases, promo codes, owned-item requests and video callbacks are each followed by
 * waits, and the asserts run only after the server answer has been applied.
 */
using GameHost;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

// Store, owned items, promo codes, rewarded and start-of-game videos
public class TiendaTests
{
	static naveCtrlr Tienda()
	{
		naveCtrlr nc = Juego.Start();
		// Opens the store through ActiveAdvPag with argument 3, and waits before any test taps
		// store buttons.
		Juego.Do("tap naveCtrlr.ActiveAdvPag 3");
		Juego.Do("wait 2");
		return nc;
	}

	static string Promo(string cod)
	{
		Juego.Do("type PnlCtrlAdv.inpPromo " + cod);
		Juego.Do("tap PnlCtrlAdv.btGetPromo");
		Juego.Do("wait 3");
		// Returns the PnlCtrlAdv dump, read after the 3-second wait, so callers can look for
		// lastErrPromoFail or golden counts.
		return Juego.Do("show PnlCtrlAdv");
	}

	[Fact]
	public void PurchaseAttemptLeavesPlayerWithoutProduct()
	{
		naveCtrlr nc = Tienda();
		Panel_Prods pp = Scene.Get<Panel_Prods>();
		Juego.Do("tap PnlCtrlAdv.btGetProd 3");
		Juego.Do("wait 3");
		// After a declined payment the player counts as a purchaser (EsPrchsr) but gains neither
		// EsPro nor EsAnotation, and fail slot 3 of rtProdsFail is shown.
		Assert.True(nc.EsPrchsr);
		Assert.Contains("lastErrProdFail = paymentDeclined", Juego.Do("show PnlCtrlAdv"));
		Assert.True(pp.rtProdErr.gameObject.activeInHierarchy && pp.rtProdsFail[3].gameObject.activeSelf);
		Assert.False(nc.EsPro || nc.EsAnotation);
		Juego.Do("tap PnlCtrlAdv.btPrdWhyClose");
		Assert.False(pp.gameObject.activeSelf);
	}

	[Fact]
	public void StorePanelCloseButtonsCloseTheirMessage()
	{
		Tienda();
		Panel_Prods pp = Scene.Get<Panel_Prods>();
		// Each pair is a show call and the PnlCtrlAdv button that must hide the same Panel_Prods
		// object.
		foreach (var (show, close) in new (System.Action, string)[] {
			(() => pp.ShowProdDeferredAproved(1, "deferred"), "btPurchaseDeferredAprovedClose"),
			(() => pp.ShowProdDeferredCanceled(1, "deferred"), "btPurchaseDeferredCancelClose"),
			(() => pp.ShowProdOnDeferred(2), "btProdDeferredWhyClose"),
			(() => pp.ShowProdFail(3, "canceled"), "btPrdWhyClose") })
		{
			show();
			Juego.Do("wait 1");
			Assert.True(pp.gameObject.activeSelf);
			Juego.Do("tap PnlCtrlAdv." + close);
			Assert.False(pp.gameObject.activeSelf);
		}
	}

	[Fact]
	public void StoreApprovedPurchaseIsReplayedToServerWhichAnswersUnpaid()
	{
		naveCtrlr nc = Tienda();
		Juego.Do("tap PnlCtrlAdv.btGetProd 1");
		Juego.Do("wait 3");
		// The purchase first sits in transaccIapPdtes as purchaseNoToken; after the wait the
		// server reply empties that queue and no goldens are added.
		Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.CompletePurchaseForTest("100goldenwildcards", "tr-1", "receipt-1"));
		Assert.Equal("purchaseNoToken", nc.cfgActual.transaccIapPdtes[0].tipo);
		Juego.Do("wait 3");
		Assert.Empty(nc.cfgActual.transaccIapPdtes);
		Assert.Equal(0, nc.GoldenAvailables);
	}

	[Fact]
	public void OwnedItemsComeFromServer()
	{
		naveCtrlr nc = Tienda();
		Promo("LOGIC25");
		// Stale local values are set first so the asserts prove btGetOwns replaced them: 500
		// becomes the 25 from the LOGIC25 promo, and EsPro is cleared.
		nc.cfgActual.lastGoldensSync = 500;
		nc.EsPro = true;
		Juego.Do("tap PnlCtrlAdv.btGetOwns");
		Juego.Do("wait 3");
		Assert.Equal(25, nc.GoldenAvailables);
		Assert.False(nc.EsPro);
		// Spending one golden and waiting brings the sync value from 25 to 24 and resets the
		// consumed count to 0.
		nc.GetGolden();
		Juego.Do("wait 3");
		Assert.Equal(24, nc.cfgActual.lastGoldensSync);
		Assert.Equal(0, nc.cfgActual.goldensConsumFromLastSync);
	}

	[Fact]
	public void PromoCodeAddsGoldensOnceAndRefusesInvalid()
	{
		naveCtrlr nc = Tienda();
		Promo("LOGIC10");
		Assert.Contains("Panel_Promos.txPromoOkNumGoldens: 10", Juego.Do("show"));
		// Entering LOGIC10 again keeps the total at 10, reports errorMaxpromos and hides the
		// success text.
		Assert.Contains("goldens: 10", Promo("LOGIC10"));
		Assert.Contains("lastErrPromoFail = errorMaxpromos", Juego.Do("show PnlCtrlAdv"));
		Assert.DoesNotContain("txPromoOkNumGoldens", Juego.Do("show"));
		Assert.Contains("lastErrPromoFail = errorNotpromo", Promo("NOPE"));
		// Two P2G entries on top of 10 take the total to 14.
		Promo("P2G");
		Promo("P2G");
		Assert.Equal(14, nc.GoldenAvailables);
	}

	[Fact]
	public void SponsorVideoRewardReachesRewardCode()
	{
		naveCtrlr nc = Tienda();
		PnlCtrlAdv adv = Scene.Get<PnlCtrlAdv>();
		// Code 00000 enables the reward-video button; entering it again after the reward gives
		// errorSponsorpromoInterval.
		Promo("00000");
		Juego.Do("wait 2");
		Assert.True(adv.btPromoVrWatch.enabled);
		Juego.Do("tap PnlCtrlAdv.WatchVideoReward");
		Assert.False(adv.pnlPromos.IsActive());
		Assert.Equal(0, nc.GoldenAvailables);
		// The ad result is fed in by hand, and the golden shows up only after the 3-second wait.
		adv.VideoRewardCallback(ShowResult.Finished);
		Juego.Do("wait 3");
		Assert.Equal(1, nc.GoldenAvailables);
		Assert.Contains("lastErrPromoFail = errorSponsorpromoInterval", Promo("00000"));
	}

	[Fact]
	public void InGameRewardFormGivesAndUsesGoldens()
	{
		naveCtrlr nc = Juego.Start();
		PanelAnswerCtrlr pa = Scene.Get<PanelAnswerCtrlr>();
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		Juego.Do("wait 3");
		Juego.Do("tap PanelAnswerCtrlr.StartFormVideoVr");
		Juego.Do("wait 2");
		Assert.True(pa.btWatchVideoReward.enabled);
		Assert.False(pa.btUseGolden.enabled);
		Juego.Do("tap PanelAnswerCtrlr.WatchVideoReward");
		// No video is available here, so txNoVideoReward shows and nothing is granted until the
		// callback below is invoked.
		Assert.True(pa.txNoVideoReward.enabled);
		Assert.Equal(0, nc.GoldenAvailables);
		pa.VideoRewardCallback(ShowResult.Finished);
		Assert.True(pa.btUseGolden.enabled && pa.go1GoldenVr.activeSelf);
		Juego.Do("wait 3");
		Assert.Equal(1, nc.GoldenAvailables);
		// dimeoksActual starts at its maximum so using the golden shows up as a drop of exactly
		// one.
		pa.dimeoksActual = pa.maxDimeoks;
		Juego.Do("tap PanelAnswerCtrlr.UseGoldenReward");
		Assert.Equal(0, nc.GoldenAvailables);
		Assert.Equal(pa.maxDimeoks - 1, pa.dimeoksActual);
		Juego.Do("wait 1");
		Assert.False(pa.rtPanelSponsorVr.gameObject.activeSelf);
	}

	[Fact]
	public void StartOfGameVideoRewardsOneGoldenAndIsSkippedForPro()
	{
		naveCtrlr nc = Juego.Start();
		PanelAnswerCtrlr pa = Scene.Get<PanelAnswerCtrlr>();
		// Both timestamps are moved back by msBetweenV so that, on entering the game, enough time
		// counts as elapsed for the start video to be tried.
		nc.lastTimeV = nc.lastTimeVR = -nc.msBetweenV;
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		Juego.Do("wait 4");
		// The video counts as shown once and failed once, and the golden comes only through the
		// VideoCallback below.
		Assert.Equal(1, nc.cfgActual.gst.nVideoShown);
		Assert.Equal(1, nc.cfgActual.gst.nVideoErr);
		Assert.Equal(0, nc.GoldenAvailables);
		pa.VideoCallback(ShowResult.Finished);
		Juego.Do("wait 3");
		Assert.Equal(1, nc.GoldenAvailables);
		Assert.Equal(1, nc.cfgActual.lastGoldensSync);
		Assert.Empty(nc.cfgActual.transaccIapPdtes);

		// With EsPro set and the timestamps reset again, nVideoShown stays at 1, so no start video
		// is tried for a pro player.
		nc.EsPro = true;
		nc.lastTimeV = nc.lastTimeVR = -nc.msBetweenV;
		Juego.Do("tap naveCtrlr.GoGamePanel true");
		Juego.Do("wait 4");
		Assert.Equal(1, nc.cfgActual.gst.nVideoShown);
	}
}
