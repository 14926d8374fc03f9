/*
 * Keeps usage counters and timers in the current config's Gstats object, mirrors them to Firebase
 * Analytics as events and user properties, and saves and loads the config and stored games on
 * disk. Counter calls go through GstUpdt_Incr, which changes the field and then hands the same
 * name to GstUpdt_Incr_Firebase, or CalcWildcardEvent for the three wildcard counters. Totals go
 * through GstUpdt_Suma. Per-panel time goes through GstUpdt_PanelsTime, which StoreCfgToDisk also
 * calls before serializing. EsTimeToSave compares elapsed real time against two intervals and
 * decides whether to only store the config or also send stats and refresh user properties.
 * LoadCfgFromDisk sets cfgLeida on every exit and falls back to RestoreFactoryAll when the file
 * cannot be read or parsed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using Firebase.Analytics;

public partial class naveCtrlr : MonoBehaviour
{
    /// <summary>
    /// Adds the whole seconds since gstLastPanelTime to the total of the panel whose index is
    /// gstLastPanel, then restarts the timer. For example, a panel 2 timer started at Time.time
    /// 10.2 and closed at 14.5 gives CeilToInt(4.3) = 5 seconds added to tTotGame. When gst is
    /// passed in, it receives the time, but cfgActual.gst must still be non-null for the call to do
    /// anything.
    /// </summary>
    public void GstUpdt_PanelsTime(Gstats gst = null)
    {
        if (this.cfgActual == null)
            return;
        if (this.cfgActual.gst == null)
            return;
        if (gst == null)
            gst = this.cfgActual.gst;
        // A start time of zero or less means no panel timing is running, so nothing is added and
        // the timer is not restarted.
        if (this.gstLastPanelTime <= 0f)
            return;

        int npaneles = panels != null ? panels.Length : 0;
        // The index must fall inside the panels array. Indexes in range but not in the chain
        // below, such as 6, add to no total, yet still restart the timer.
        if (this.gstLastPanel < 0 || this.gstLastPanel >= npaneles)
            return;

        // A partial second rounds up, so 0.1 s adds 1. Only an exact zero interval adds nothing.
        int segs = Mathf.CeilToInt(Time.time - this.gstLastPanelTime);
        if(gstLastPanel== 0)        // 0 learn
            gst.tTotLearn = gst.tTotLearn + segs;
        else if (gstLastPanel == 1) // 1 start
            gst.tTotStart = gst.tTotStart + segs;
        else if (gstLastPanel == 2) // 2 game 
            gst.tTotGame = gst.tTotGame + segs;
        else if (gstLastPanel == 3) // 3 adver 
            gst.tTotAdv = gst.tTotAdv + segs;
        else if (gstLastPanel == 4) // 4 welcome 
            gst.tTotWelcome = gst.tTotWelcome + segs;
        else if (gstLastPanel == 5) // 5 gameend 
            gst.tTotGameEnd = gst.tTotGameEnd + segs;
        else if (gstLastPanel == 7) // 7 info
            gst.tTotInfo = gst.tTotInfo + segs;

        // Restarting here keeps two consecutive calls from counting the same interval twice. This
        // method never changes gstLastPanel, so later calls keep crediting the same panel.
        this.gstLastPanelTime = Time.time;

        // Reports the seconds that were just added, not the running total.
        if(this.esFirebase)
            this.SendEvent_Panel(this.gstLastPanel, segs);
    }
    /// <summary>
    /// Maps a panel index to a label with the same numbering GstUpdt_PanelsTime uses. It logs a
    /// select_content event with that label as content type and the seconds as value. Any other
    /// index, including 6 and negatives, logs nothing.
    /// </summary>
    public void SendEvent_Panel(int qpanel, int tsegs)
    {
        string panel = string.Empty;
        if (qpanel == 0)        // 0 learn
            panel = "Learn";
        else if (qpanel == 1)    // 1 start
            panel = "Start";
        else if (qpanel == 2)   // 2 game 
            panel = "Game";
        else if (qpanel == 3)   // 3 adver
            panel ="Adv";
        else if (qpanel == 4)   // 4 welcome
            panel = "Welcome";
        else if (qpanel == 5)   // 5 gameend
            panel = "GameEnd";
        else if (qpanel == 7)   // 7 info
            panel = "Info";
        else
            return;

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSelectContent,
            new Parameter(FirebaseAnalytics.ParameterContentType, panel),
            new Parameter(FirebaseAnalytics.ParameterValue, tsegs));
    }
    
    /// <summary>
    /// Increments the one Gstats field whose name exactly equals campo. Matching is case-sensitive.
    /// A name that matches nothing changes no field, but it is still passed on to the Firebase
    /// handler when esFirebase is set.
    /// </summary>
    public void GstUpdt_Incr(string campo, Gstats gst = null)
    {
        if (this.cfgActual == null)
            return;
        if (this.cfgActual.gst == null)
            return;
        if (gst == null)
            gst = this.cfgActual.gst;
        
        if (campo == "nGames")
            gst.nGames++;
        else if (campo == "nFrJoin")
            gst.nFrJoin++;
        else if (campo == "nFrCreate")
            gst.nFrCreate++;

        else if (campo == "nInvSend")
            gst.nInvSend++;
        else if (campo == "nInvReceived")
            gst.nInvReceived++;

        else if (campo == "nComodJuego")
        {
            // Each wildcard counter calls CalcWildcardEvent after its increment, so the threshold
            // check sees the new sum. CalcWildcardEvent always reads cfgActual.gst, not a gst
            // passed in here.
            gst.nComodJuego++;
            this.CalcWildcardEvent();
        }
        else if (campo == "nComodGolden")
        {
            gst.nComodGolden++;
            this.CalcWildcardEvent();
        }
        else if (campo == "nComodExtra")
        {
            gst.nComodExtra++;
            this.CalcWildcardEvent();
        }
        else if (campo == "nVecesVRnotReady")
            gst.nVecesVRnotReady++;
        else if (campo == "nVecesVR")
            gst.nVecesVR++;
        else if (campo == "nVRShown")
            gst.nVRShown++;
        else if (campo == "nVRErr")
            gst.nVRErr++;
        else if (campo == "nVRCancel")
            gst.nVRCancel++;
        else if (campo == "nVROk")
            gst.nVROk++;
        
        else if (campo == "nVideoOcasiones")
            gst.nVideoOcasiones++;
        else if (campo == "nVideoShown")
            gst.nVideoShown++;
        else if (campo == "nVideoErr")
            gst.nVideoErr++;
        else if (campo == "nVideoCancel")
            gst.nVideoCancel++;
        else if (campo == "nVideoOk")
            gst.nVideoOk++;

        else if (campo == "nPrVideo")
            gst.nPrVideo++;
        else if (campo == "nPrVideoShown")
            gst.nPrVideoShown++;
        else if (campo == "nPrVidErr")
            gst.nPrVidErr++;
        else if (campo == "nPrVidCancel")
            gst.nPrVidCancel++;
        else if (campo == "nPrVideoOk")
            gst.nPrVideoOk++;

        else if (campo == "nPromos")
            gst.nPromos++;

        else if (campo == "nIap0")
            gst.nIap0++;
        else if (campo == "nIap1")
            gst.nIap1++;
        else if (campo == "nIap2")
            gst.nIap2++;
        else if (campo == "nIap3")
            gst.nIap3++;
        else if (campo == "nIap4")
            gst.nIap4++;
        else if (campo == "nIap5")
            gst.nIap5++;
        else if (campo == "nIap6")
            gst.nIap6++;
        else if (campo == "nIap7")
            gst.nIap7++;
        else if (campo == "nIap8")
            gst.nIap8++;
        else if (campo == "nIap9")
            gst.nIap9++;

        else if (campo == "nL1")
            gst.nL1++;
        else if (campo == "nL2")
            gst.nL2++;

        else if (campo == "nS1")
            gst.nS1++;
        else if (campo == "nS2")
            gst.nS2++;
        else if (campo == "nS3")
            gst.nS3++;

        else if (campo == "nInfo")
            gst.nInfo++;

        else if (campo == "nGrAcceso")
            gst.nGrAcceso++;
        else if (campo == "nGrSelect")
            gst.nGrSelect++;
        else if (campo == "nGrreset")
            gst.nGrreset++;

        // Runs after the increment, so milestone checks see the updated count. It passes null, so
        // the handler reads cfgActual.gst.
        if (this.esFirebase)
            this.GstUpdt_Incr_Firebase(campo, null);
    }
    /// <summary>
    /// Turns a counter name into Firebase events. For several counters it also logs one milestone
    /// event, chosen by the highest threshold the count strictly exceeds. For example, nGames 11
    /// logs Games10, 4 logs Games3, and 3 logs nothing. The check runs on every increment, so a
    /// milestone event is logged again each time the count stays in that band. Names not listed log
    /// nothing.
    /// </summary>
    void GstUpdt_Incr_Firebase(string campo, Gstats gst = null)
    {
        if (this.cfgActual == null)
            return;
        if (this.cfgActual.gst == null)
            return;
        if (gst == null)
            gst = this.cfgActual.gst;

        // nGames logs only a milestone, with no event for the single game.
        if (campo == "nGames")
        {
            if (gst.nGames > 100)
                FirebaseAnalytics.LogEvent("Games100");
            else if (gst.nGames > 50)
                FirebaseAnalytics.LogEvent("Games50");
            else if (gst.nGames > 10)
                FirebaseAnalytics.LogEvent("Games10");
            else if (gst.nGames > 3)
                FirebaseAnalytics.LogEvent("Games3");
        }
        else if (campo == "nVecesVRnotReady")
            FirebaseAnalytics.LogEvent("VRnotReady");
        else if (campo == "nVecesVR")
            FirebaseAnalytics.LogEvent("VRtimes");
        else if (campo == "nVRShown")
            FirebaseAnalytics.LogEvent("VRshown");
        else if (campo == "nVRErr")
            FirebaseAnalytics.LogEvent("VRerr");
        else if (campo == "nVRCancel")
            FirebaseAnalytics.LogEvent("VRcancel");
        else if (campo == "nVROk")
        {
            // The base event is logged on every success, then at most one milestone event follows.
            FirebaseAnalytics.LogEvent("VRok");

            if (gst.nVROk > 100)
                FirebaseAnalytics.LogEvent("VR100");
            else if (gst.nVROk > 50)
                FirebaseAnalytics.LogEvent("VR50");
            else if (gst.nVROk > 10)
                FirebaseAnalytics.LogEvent("VR10");
            else if (gst.nVROk > 3)
                FirebaseAnalytics.LogEvent("VR3");
        }
        else if (campo == "nVideoOcasiones")
            FirebaseAnalytics.LogEvent("Vtimes");
        else if (campo == "nVideoShown")
            FirebaseAnalytics.LogEvent("Vshown");
        else if (campo == "nVideoErr")
            FirebaseAnalytics.LogEvent("Verr");
        else if (campo == "nVideoCancel")
            FirebaseAnalytics.LogEvent("Vcancel");
        else if (campo == "nVideoOk")
        {
            FirebaseAnalytics.LogEvent("Vok");

            if (gst.nVideoOk > 100)
                FirebaseAnalytics.LogEvent("V100");
            else if (gst.nVideoOk > 50)
                FirebaseAnalytics.LogEvent("V50");
            else if (gst.nVideoOk > 10)
                FirebaseAnalytics.LogEvent("V10");
            else if (gst.nVideoOk > 3)
                FirebaseAnalytics.LogEvent("V3");
        }

        else if (campo == "nPrVideo")
            FirebaseAnalytics.LogEvent("PRVtimes");
        else if (campo == "nPrVideoShown")
            FirebaseAnalytics.LogEvent("PRVshown");
        else if (campo == "nPrVidErr")
            FirebaseAnalytics.LogEvent("PRVerr");
        else if (campo == "nPrVidCancel")
            FirebaseAnalytics.LogEvent("PRVcancel");
        else if (campo == "nPrVideoOk")
        {
            FirebaseAnalytics.LogEvent("PRVok");

            if (gst.nPrVideoOk > 100)
                FirebaseAnalytics.LogEvent("PRV100");
            else if (gst.nPrVideoOk > 50)
                FirebaseAnalytics.LogEvent("PRV50");
            else if (gst.nPrVideoOk > 10)
                FirebaseAnalytics.LogEvent("PRV10");
            else if (gst.nPrVideoOk > 3)
                FirebaseAnalytics.LogEvent("PRV3");
        }

        else if (campo == "nPromos")
        {
            FirebaseAnalytics.LogEvent("Promo");

            if (gst.nPromos > 100)
                FirebaseAnalytics.LogEvent("Promo100");
            else if (gst.nPromos > 50)
                FirebaseAnalytics.LogEvent("Promo50");
            else if (gst.nPromos > 10)
                FirebaseAnalytics.LogEvent("Promo10");
            else if (gst.nPromos > 3)
                FirebaseAnalytics.LogEvent("Promo3");
        }

        else if (campo == "nIap0")
        {
            // Each purchase counter listed logs its own event, the generic Purchase event and one
            // category event, either goldens or PRO.
            FirebaseAnalytics.LogEvent("G25");
            FirebaseAnalytics.LogEvent("Purchase");
            FirebaseAnalytics.LogEvent("PurchGoldens");
        }
        else if (campo == "nIap1")
        {
            FirebaseAnalytics.LogEvent("G100");
            FirebaseAnalytics.LogEvent("Purchase");
            FirebaseAnalytics.LogEvent("PurchGoldens");
        }
        else if (campo == "nIap2")
        {
            FirebaseAnalytics.LogEvent("PRO");
            FirebaseAnalytics.LogEvent("Purchase");
            FirebaseAnalytics.LogEvent("PurchasePRO");
        }
        else if (campo == "nIap3")
        {
            FirebaseAnalytics.LogEvent("PRO100");
            FirebaseAnalytics.LogEvent("Purchase");
            FirebaseAnalytics.LogEvent("PurchasePRO");
        }
        else if (campo == "nIap6")
        {
            FirebaseAnalytics.LogEvent("PROSOLVER");
            FirebaseAnalytics.LogEvent("Purchase");
            FirebaseAnalytics.LogEvent("PurchasePRO");
        }
        else if (campo == "nIap7")
        {
            FirebaseAnalytics.LogEvent("PRONOTES");
            FirebaseAnalytics.LogEvent("Purchase");
            FirebaseAnalytics.LogEvent("PurchasePRO");
        }

        else if (campo == "nL1")
        {
            FirebaseAnalytics.LogEvent("L1");
            // L20 uses the combined count of both counters. For example, nL1 15 plus nL2 6 is 21,
            // which exceeds 20 and logs L20 on top of L1.
            if(gst.nL1 + gst.nL2 > 20)
                FirebaseAnalytics.LogEvent("L20");
        }
        else if (campo == "nL2")
        {
            FirebaseAnalytics.LogEvent("L2");
            if (gst.nL1 + gst.nL2 > 20)
                FirebaseAnalytics.LogEvent("L20");
        }

        else if (campo == "nS1")
            FirebaseAnalytics.LogEvent("S1");
        else if (campo == "nS2")
            FirebaseAnalytics.LogEvent("S2");
        else if (campo == "nS3")
            FirebaseAnalytics.LogEvent("S3");

        else if (campo == "nInfo")
            FirebaseAnalytics.LogEvent("InfoOp");

        else if (campo == "nGrAcceso")
            FirebaseAnalytics.LogEvent("GrAcceso");
        else if (campo == "nGrSelect")
            FirebaseAnalytics.LogEvent("GrSelect");
        else if (campo == "nGrreset")
        {
            FirebaseAnalytics.LogEvent("Grreset");

            // Same banding as the other milestones. For example, a reset count of 51 logs Grreset
            // and then GReset50.
            if (gst.nGrreset > 100)
                FirebaseAnalytics.LogEvent("GReset100");
            else if (gst.nGrreset > 50)
                FirebaseAnalytics.LogEvent("GReset50");
            else if (gst.nGrreset > 10)
                FirebaseAnalytics.LogEvent("GReset10");
            else if (gst.nGrreset > 3)
                FirebaseAnalytics.LogEvent("GReset3");
        }
    }

    /// <summary>
    /// Adds value to the named total. A value of zero or less returns before any change or event,
    /// so totals never decrease through this method. Names that match nothing are ignored.
    /// </summary>
    public void GstUpdt_Suma(string campo, int value, Gstats gst = null)
    {
        if (this.cfgActual == null)
            return;
        if (this.cfgActual.gst == null)
            return;
        if (gst == null)
            gst = this.cfgActual.gst;
        if (value <= 0)
            return ;

        if (campo == "tPtos")
        {
            gst.tPtos = gst.tPtos + value;
            // The band is chosen from the new total. For example, 19,000 plus 2,000 gives 21,000,
            // which logs PTS20. Every later call logs the current band again.
            if (gst.tPtos > 300000)
                FirebaseAnalytics.LogEvent("PTS300");
            else if (gst.tPtos > 100000)
                FirebaseAnalytics.LogEvent("PTS100");
            else if (gst.tPtos > 50000)
                FirebaseAnalytics.LogEvent("PTS50");
            else if (gst.tPtos > 20000)
                FirebaseAnalytics.LogEvent("PTS20");
        }
        else if (campo == "tTotTut")
        {
            gst.tTotTut = gst.tTotTut + value;
            // Uses the overload that takes a parameter name and a string value, so only the
            // content type is sent, without the amount.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSelectContent, FirebaseAnalytics.ParameterContentType, "Tutoriales");
            // Once the total passes 1200, Tut20 is logged on every further addition.
            if (gst.tTotTut > 1200)
                FirebaseAnalytics.LogEvent("Tut20");
        }
        else if (campo == "tTotInfoOp")
        {
            gst.tTotInfoOp = gst.tTotInfoOp + value;
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSelectContent, FirebaseAnalytics.ParameterContentType, "InfoOp");
        }
        else if (campo == "tTotAvtrs")
        {
            gst.tTotAvtrs = gst.tTotAvtrs + value;
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSelectContent, FirebaseAnalytics.ParameterContentType, "Avatars");
        }
        else if (campo == "tGoldens")
        {
            gst.tGoldens = gst.tGoldens + value;
            // The value sent is the amount earned in this call, not the accumulated tGoldens.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,
                new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "goldenWildcard"),
                new Parameter(FirebaseAnalytics.ParameterValue, value));
        }

        else if (campo == "nInvSend")
            gst.nInvSend = gst.nInvSend + value;


    }
    /// <summary>
    /// Sums the three wildcard counters and logs one band event. For example, 5 + 4 + 2 = 11, which
    /// logs Wild10. A sum of 3 or less logs nothing.
    /// </summary>
    void CalcWildcardEvent()
    {
        if (this.cfgActual == null)
            return;
        if (this.cfgActual.gst == null)
            return;

        Gstats gst = this.cfgActual.gst;
        int wild = gst.nComodJuego + gst.nComodExtra + gst.nComodGolden;

        if (wild > 100)
            FirebaseAnalytics.LogEvent("Wild100");
        else if (wild > 50)
            FirebaseAnalytics.LogEvent("Wild50");
        else if (wild > 10)
            FirebaseAnalytics.LogEvent("Wild10");
        else if (wild > 3)
            FirebaseAnalytics.LogEvent("Wild3");
    }
    /// <summary>
    /// Sets Firebase user properties from the current totals. Each banded property gets the label
    /// of the highest threshold exceeded. When a total is at or below the lowest threshold, this
    /// call does not set that property at all.
    /// </summary>
    public void FirebaseProps()
    {
        if (this.cfgActual == null)
            return;
        if (this.cfgActual.gst == null)
            return;

        // gs refers to the same object as cfgActual.gst. The days and time blocks read through
        // cfgActual.gst directly.
        Gstats gs = this.cfgActual.gst;

        if (cfgActual.gst.nDias > 100)
            FirebaseAnalytics.SetUserProperty("days", "DYS100");
        else if (cfgActual.gst.nDias > 50)
            FirebaseAnalytics.SetUserProperty("days", "DYS50");
        else if (cfgActual.gst.nDias > 10)
            FirebaseAnalytics.SetUserProperty("days", "DYS10");
        else if (cfgActual.gst.nDias > 3)
            FirebaseAnalytics.SetUserProperty("days", "DYS3");

        // Five bands for tTot. For example, 700 sets T600 and 20 sets nothing.
        if (cfgActual.gst.tTot > 6000)
            FirebaseAnalytics.SetUserProperty("time", "T6000");
        else if (cfgActual.gst.tTot > 1000)
            FirebaseAnalytics.SetUserProperty("time", "T1000");
        else if (cfgActual.gst.tTot > 600)
            FirebaseAnalytics.SetUserProperty("time", "T600");
        else if (cfgActual.gst.tTot > 120)
            FirebaseAnalytics.SetUserProperty("time", "T120");
        else if (cfgActual.gst.tTot > 20)
            FirebaseAnalytics.SetUserProperty("time", "T20");

        if (gs.nGames > 100)
            FirebaseAnalytics.SetUserProperty("games", "Games100");
        else if (gs.nGames > 50)
            FirebaseAnalytics.SetUserProperty("games", "Games50");
        else if (gs.nGames > 10)
            FirebaseAnalytics.SetUserProperty("games", "Games10");
        else if (gs.nGames > 3)
            FirebaseAnalytics.SetUserProperty("games", "Games3");

        if (gs.tPtos > 300000)
            FirebaseAnalytics.SetUserProperty("points", "PTS300");
        else if (gs.tPtos > 100000)
            FirebaseAnalytics.SetUserProperty("points", "PTS100");
        else if (gs.tPtos > 50000)
            FirebaseAnalytics.SetUserProperty("points", "PTS50");
        else if (gs.tPtos > 20000)
            FirebaseAnalytics.SetUserProperty("points", "PTS20");

        if (gs.nVROk > 100)
            FirebaseAnalytics.SetUserProperty("videorewards", "VR100");
        else if (gs.nVROk > 50)
            FirebaseAnalytics.SetUserProperty("videorewards", "VR50");
        else if (gs.nVROk > 10)
            FirebaseAnalytics.SetUserProperty("videorewards", "VR10");
        else if (gs.nVROk > 3)
            FirebaseAnalytics.SetUserProperty("videorewards", "VR3");

        if (gs.nVideoOk > 100)
            FirebaseAnalytics.SetUserProperty("videoAds", "V100");
        else if (gs.nVideoOk > 50)
            FirebaseAnalytics.SetUserProperty("videoAds", "V50");
        else if (gs.nVideoOk > 10)
            FirebaseAnalytics.SetUserProperty("videoAds", "V10");
        else if (gs.nVideoOk > 3)
            FirebaseAnalytics.SetUserProperty("videoAds", "V3");

        if (gs.nPrVideoOk > 100)
            FirebaseAnalytics.SetUserProperty("promoVideos", "PRV100");
        else if (gs.nPrVideoOk > 50)
            FirebaseAnalytics.SetUserProperty("promoVideos", "PRV50");
        else if (gs.nPrVideoOk > 10)
            FirebaseAnalytics.SetUserProperty("promoVideos", "PRV10");
        else if (gs.nPrVideoOk > 3)
            FirebaseAnalytics.SetUserProperty("promoVideos", "PRV3");

        if (gs.nPromos > 100)
            FirebaseAnalytics.SetUserProperty("promos", "Promo100");
        else if (gs.nPromos > 50)
            FirebaseAnalytics.SetUserProperty("promos", "Promo50");
        else if (gs.nPromos > 10)
            FirebaseAnalytics.SetUserProperty("promos", "Promo10");
        else if (gs.nPromos > 3)
            FirebaseAnalytics.SetUserProperty("promos", "Promo3");

        // Same sum as CalcWildcardEvent, so the wildcard property and the wildcard events use
        // matching bands.
        int wild = gs.nComodJuego + gs.nComodExtra + gs.nComodGolden;
        if (wild > 100)
            FirebaseAnalytics.SetUserProperty("wildcard", "Wild100");
        else if (wild > 50)
            FirebaseAnalytics.SetUserProperty("wildcard", "Wild50");
        else if (wild > 10)
            FirebaseAnalytics.SetUserProperty("wildcard", "Wild10");
        else if (wild > 3)
            FirebaseAnalytics.SetUserProperty("wildcard", "Wild3");

        // Only nIap0 through nIap3 feed these flags, and any positive count sets them. Nothing in
        // this method sets them back.
        if(gs.nIap0 >0 || gs.nIap1 > 0 || gs.nIap2 > 0 || gs.nIap3 > 0 )
            FirebaseAnalytics.SetUserProperty("purchase", "Purchaser");
        if (gs.nIap2 > 0 || gs.nIap3 > 0)
            FirebaseAnalytics.SetUserProperty("purchPro", "PurchasePRO");
        if (gs.nIap0 > 0 || gs.nIap1 > 0)
            FirebaseAnalytics.SetUserProperty("purchGoldens", "PurchGoldens");

        // Uses the same threshold as the Tut20 event in GstUpdt_Suma.
        if (gs.tTotTut > 1200)
            FirebaseAnalytics.SetUserProperty("tutorier", "Tut20");

        if (gs.nL1 + gs.nL2 > 20)
            FirebaseAnalytics.SetUserProperty("learner", "L20");

        if (gs.nGrreset > 100)
            FirebaseAnalytics.SetUserProperty("grReset", "GReset100");
        else if (gs.nGrreset > 50)
            FirebaseAnalytics.SetUserProperty("grReset", "GReset50");
        else if (gs.nGrreset > 10)
            FirebaseAnalytics.SetUserProperty("grReset", "GReset10");
        else if (gs.nGrreset > 3)
            FirebaseAnalytics.SetUserProperty("grReset", "GReset3");
    }

    public void SendGstats()
    {
        // Sending the stats is handed over entirely to iapctrlr.
        this.iapctrlr.SendGstats();
    }
    public void ShowErr(string msg)
    {
        // txwErr and werr must be assigned; the message replaces any text shown before.
        this.txwErr.text = msg;
        this.werr.OpenPoup();
    }
    /// <summary>
    /// Measures minutes since each last save using realtimeSinceStartup and runs at most one branch
    /// per call, with the stats interval checked first. For example, with timeToSaveGstat 10,
    /// timeToSaveCfg 3, both saves at 0 and a call at 240 s, 4 minutes does not exceed 10 but does
    /// exceed 3, so only the config is stored.
    /// </summary>
    public void EsTimeToSave()
    {
        float realTime = Time.realtimeSinceStartup;
        float lastGsSvMins = (realTime - this.lastGstatSaved) / 60f;
        float lastCfSvMins = (realTime - this.lastCfgSaved) / 60f;

        if (lastGsSvMins > this.timeToSaveGstat)
        {
            // With all flags false, the UI settings and last game are skipped. StoreCfgToDisk
            // still updates panel time and the other stats before writing.
            this.StoreCfgToDisk(false, false, false, false, false, false);
            this.SendGstats();
            this.FirebaseProps();

            // Both timers restart because the config was stored in this branch too. StoreCfgToDisk
            // sets lastCfgSaved only when the write succeeds, so this line also covers a failed
            // write.
            this.lastGstatSaved = realTime;
            this.lastCfgSaved = realTime;
            return;
        }
        if (lastCfSvMins > this.timeToSaveCfg)
        {
            this.StoreCfgToDisk(false, false, false, false, false, false);
            this.lastCfgSaved = realTime;
            return;
        }
    }
    /// <summary>
    /// A build that cannot run the genuine check is treated as genuine; otherwise esGenuine copies
    /// Application.genuine.
    /// </summary>
    public void ChkEsGenuine()
    {
        if (Application.genuineCheckAvailable)
        {
            if (Application.genuine)
                this.esGenuine = true;
            else
                this.esGenuine = false;
        }
        else
            this.esGenuine = true;
    }
    /// <summary>
    /// Reads the first line of the config file in persistentDataPath, using the default name when
    /// the argument is empty. A missing file, a read exception or an unparsable result each call
    /// RestoreFactoryAll. Only a parsed Cfg0 reaches RestorCfg, and cfgLeida ends true on every
    /// path.
    /// </summary>
    public void LoadCfgFromDisk(string filename = "")
    {
        if (filename == string.Empty)
            filename = "il35.cfg";

        string jcfg = string.Empty;
        string jdcf = string.Empty;

        if (File.Exists(Application.persistentDataPath + "/" + filename))
        {
            try
            {
                StreamReader reader = new StreamReader(Application.persistentDataPath + "/" + filename);
                // Only the first line is read, which matches StoreCfgToDisk writing the whole
                // config with a single WriteLine.
                jcfg = reader.ReadLine();
                reader.Close();
            }
            catch (System.Exception)
            {
                Debug.Log("LoadCfgFromDisk >> configuracion " + filename + " no encontrada  >> crear factory cfg");
                this.RestoreFactoryAll();

                this.cfgLeida = true;
                return;
            }
        }
        else
        {
            Debug.Log("LoadCfgFromDisk >> configuracion " + filename + " no encontrada  >> crear factory cfg");
            this.RestoreFactoryAll();

            this.cfgLeida = true;
            return;
        }
        // ReadLine returns null for an empty file, so the text is turned into an empty string
        // before DesLiala gets it.
        if (jcfg == null)
            jcfg = string.Empty;
        if (jcfg.Length == 0)
            jcfg = string.Empty;

        // The stored line was produced by srnd.Liala in StoreCfgToDisk, so it passes through
        // srnd.DesLiala before JSON parsing. Changing one without the other can leave saved files
        // unparsable.
        jdcf = srnd.DesLiala(jcfg);

        Cfg0 cfg = null;
        try
        {
            // A parse exception is handled the same way as a null result, by falling back to the
            // factory config.
            cfg = JsonUtility.FromJson<Cfg0>(jdcf);
        }
        catch (System.Exception)
        {
            cfg = null;
        }

        if (cfg == null)
        {
            Debug.Log("LoadCfgFromDisk >> archivo: " + filename + " >> no tiene una configuracion valida  >> crear factory cfg");
            this.RestoreFactoryAll();

            this.cfgLeida = true;
            return;
        }
        else
        {
            this.RestorCfg(cfg);

            this.cfgLeida = true;
            Debug.Log("LoadCfgFromDisk >> configuracion leida de: /"+ filename);
            return;
        }
    }
    /// <summary>
    /// The flags pick the optional steps. Every call copies the clue setting, sets idVersion,
    /// copies the avatar panel strings, updates the stats and then writes cfgActual as one line.
    /// That line is the JSON after srnd.Liala, and it replaces the file's previous contents.
    /// </summary>
    public void StoreCfgToDisk(bool saveHS = false, bool saveLastGame = false, bool saveUI = false, bool saveLang = false, bool saveSensib = false, bool saveAudio = false)
    {
        float realTime = Time.realtimeSinceStartup;

        if (saveUI)
            this.UpdateCfgFromUI(saveLang, saveSensib, saveAudio);
        this.cfgActual.showClluesText = this.gamePistasCtrlr.showCluesText;

        if (saveLastGame)
            this.cfgActual.idLastGame = this.SaveLastGame();

        this.cfgActual.idVersion = 200;

        // Copies the first 32 strings of avatar panel 0 into pnlAvVs and of panel 1 into pnlAvHs.
        // Every one of these arrays needs at least 32 entries or the loop throws.
        for (int i = 0; i < 32; i++)
        {
            cfgActual.pnlAvVs[i] = this.repoAvatars.avPanelsVH[0].arrayStrings[i];
            cfgActual.pnlAvHs[i] = this.repoAvatars.avPanelsVH[1].arrayStrings[i];
        }

        // Stats are updated before ToJson so the saved file includes time up to this moment.
        // GstUpdt_PanelsTime also restarts the panel timer here.
        this.GstUpdt_PanelsTime();
        this.GstUpdt_user();
        this.GstUpdt_Date();
        this.GstUpdt_TiempoApp();

        string filename = "il35.cfg";
        string jcfg = JsonUtility.ToJson(this.cfgActual);
        string jcfgEscv = this.srnd.Liala(jcfg);

        try
        {
            // File.CreateText replaces any existing file, so only the newest config is kept.
            StreamWriter writer = File.CreateText(Application.persistentDataPath + "/" + filename);
            writer.WriteLine(jcfgEscv);
            writer.Close();
            Debug.Log("StoreCfgToDisk >> configuracion guardada en: /" + filename);
        }
        catch (System.Exception)
        {
            Debug.Log("StoreCfgToDisk >> Error al intentar crear el archivo >> " + filename);
            // On this path cfgSalvada is set as well, lastCfgSaved is left unchanged, and the user
            // sees the error popup.
            this.cfgSalvada = true;
            ShowErr("cfg not saved ");
            return;
        }

        this.cfgSalvada = true;

        float realTime2 = Time.realtimeSinceStartup;
        // lastCfgSaved is taken after the write. The log reports the seconds the whole save took,
        // with four decimals.
        this.lastCfgSaved = realTime2;

        Debug.Log("StoreCfgToDisk"+(realTime2-realTime).ToString("F4"));
    }
    /// <summary>
    /// Writes jcfg as one line to a .gam file in a games folder under dataPath. A failure is only
    /// logged, and the caller gets no result to check.
    /// </summary>
    public void SaveCfgGameStoredToDisk(string jcfg, string fname)
    {
        string fullname = Application.dataPath + "/WebPlayerTemplates/games/" + fname + ".gam";

        try
        {
            StreamWriter writer = File.CreateText(fullname);
            writer.WriteLine(jcfg);
            writer.Close();

            Debug.Log("SaveCfgGameStoredToDisk >>  guardado en: " + fullname);
        }
        catch (System.Exception)
        {
            Debug.Log("SaveCfgGameStoredToDisk >> Error al intentar crear el archivo >> " + fullname);
        }
    }
    /// <summary>
    /// Reads back a .gam file and returns null when it is missing, unreadable, empty or not
    /// parsable as CfgStoredGame. With fullpath true, fname is used as given, without the folder or
    /// extension being added.
    /// </summary>
    public CfgStoredGame LoadCfgGameStoredToDisk(string fname, bool fullpath = false)
    {
        string fullname = fullpath ? fname : Application.dataPath + "/WebPlayerTemplates/games/" + fname + ".gam";

        string wgLoad = string.Empty;
        if (!File.Exists(fullname))
        {
            Debug.Log("LoadCfgGameStoredToDisk  >> File not found: " + fullname);
            return null;
        }
        else
        {
            try
            {
                StreamReader reader = new StreamReader(fullname);
                wgLoad = reader.ReadLine();
                reader.Close();
            }
            catch (System.Exception)
            {
                Debug.Log("LoadCfgGameStoredToDisk >> configuracion en  " + fullname + " no es valida");
                return null;
            }
        }
        // An empty file makes ReadLine return null, and that is treated as no stored game.
        if (wgLoad == null)
            return null;
        if (wgLoad.Length == 0)
            return null;

        CfgStoredGame csg = null;
        try
        {
            csg = JsonUtility.FromJson<CfgStoredGame>(wgLoad);
        }
        catch (System.Exception)
        {
            csg = null;
        }

        return csg;
    }
    public void PlayStoredGame(CfgStoredGame cfg)
    {
        // Answers are set up first, then the clues using the game's variables, and only then is
        // panel 2 shown. Index 2 is the one GstUpdt_PanelsTime counts as game time. cfg and
        // cfg.game must be non-null, so a null from LoadCfgGameStoredToDisk has to be checked
        // before calling.
        this.gameAnsersCtrlr.InicGame(cfg.game, cfg.answers, cfg.pistasinic, false);
        this.gamePistasCtrlr.InicPistas(cfg.pistas, cfg.game.gamevars, cfg.minPistas, cfg.maxPistas, cfg.maxPistasAdic, cfg.zoomPistas);
        this.UpadteActivePanels(2);
    }
}
