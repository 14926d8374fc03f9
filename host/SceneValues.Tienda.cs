using UnityEngine;

namespace GameHost
{
	// scene values of the store, promos and reward videos
	public static partial class SceneValues
	{
		static partial void Tienda(naveCtrlr nc)
		{
			// the store slots and their database ids (PnlCtrlAdv.ixToProdBdIx / ixBdToProdIx); a release scene runs no simulation
			IapCtrlr iap = Scene.Get<IapCtrlr>();
			PnlCtrlAdv adv = Scene.Get<PnlCtrlAdv>();
			// Simulation stays off.
			adv.simulOn = false;
			// Each _bdix is the number in the name of the IAP id it goes with (prod2Id with 2, and
			// so on); keep the pairs matched.
			adv.prod1_id = iap.prod2Id;
			adv.prod1_bdix = 2;
			adv.prod2_id = iap.prod7Id;
			adv.prod2_bdix = 7;
			adv.prod3_id = iap.prod6Id;
			adv.prod3_bdix = 6;
			adv.prodOld3_id = iap.prod3Id;
			adv.prodOld3_bdix = 3;
			adv.prodOld4_id = iap.prod4Id;
			adv.prodOld4_bdix = 4;

			// one picture per product slot (0 none, 1..3) in each store message, one per failure cause
			Panel_Prods pp = Scene.Get<Panel_Prods>();
			// Slot 0 is for no product and 1..3 for the products, so each message gets 4 pictures.
			foreach (string f in new[] { "rtProdsReq", "rtProdsOk", "rtProdsFail", "rtProdsOnDeferred", "rtProdsDeferredAproved", "rtProdsDeferredCancel" })
				Arr(pp, f, 4);
			Arr(pp, "rtMsgErrCod", 1);
			pp.sProdCodErr = new[] { "errorConex", "canceled", "paymentDeclined", "purchaseFail", "purchasePending", "purchaseAprovalCanceled" };
			// Sized from the cause list, so adding a cause also adds its picture.
			Arr(pp, "rtProdCodErr", pp.sProdCodErr.Length);
			pp.rtMsgErrCod[0].transform.SetParent(pp.rtProdErr, false);
			pp.txApprovedDeferred.transform.SetParent(pp.rtProdDeferredAproved, false);
			pp.txApprovedPendiente.transform.SetParent(pp.rtProdDeferredAproved, false);
			pp.txCanceledDeferred.transform.SetParent(pp.rtProdDeferredCancel, false);
			pp.txCanceledPendiente.transform.SetParent(pp.rtProdDeferredCancel, false);

			Panel_Promos pr = Scene.Get<Panel_Promos>();
			pr.sPromoCodErr = new[] { "errorApp", "errorConex", "errorMaxpromos", "errorNotpromo", "errorSponsorpromoInterval", "errorSponsorplatform" };
			Arr(pr, "rtPromoCodErr", pr.sPromoCodErr.Length);
			pr.txPromoOkNumGoldens.transform.SetParent(pr.rtPromoOk, false);

			// each pop-up window is its own container, closed until shown
			pp.rtPnlContainer = (RectTransform)pp.transform;
			pr.rtPnlContainer = (RectTransform)pr.transform;
			pp.gameObject.SetActive(false);
			pr.gameObject.SetActive(false);
		}
	}
}
