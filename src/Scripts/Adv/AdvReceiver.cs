/*
 * Turns text messages about rewarded video ads into state changes on a PnlCtrlAdv panel and on
 * player counters. setReceiver registers this object as Conectador._instance.reciver. Receive then
 * trims each string and matches it against fixed commands, passing the rest of a ResultAdv:
 * message to VideoRewardWsaResult.
 */
using UnityEngine;

public class AdvReceiver :Ireciver
{
    public naveCtrlr player ;
    public PnlCtrlAdv pnladv;
    public void setReceiver()
    {
        if (Conectador._instance != null)
            Conectador._instance.reciver = this;
    }



    /// <summary>
    /// Non-string arguments are ignored; every string, matched or not, is logged after trimming.
    /// </summary>
    public override void Receive(object arg)
    {
        if (arg is string)
        {
            string a = arg as string;
            a = a.Trim();
            if (a == "requestAd video")
            {
                pnladv.uwpRequestOn = true;
                // A new request resets the failure count.
                pnladv.uwpfailsCount = 0;
            }
            else if (a == "request failed")
            {
                pnladv.uwpRequestOn = false;

            }
            else if (a == "ReadyAdv")
            {
                IsReadyAdvRecived();
            }
            else if (a == "NotReadyAdv")
            {
                IsNotReadyAdvRecived();
            }
            else if (a.StartsWith("ResultAdv:"))
            { 
                VideoRewardWsaResult(GetResult("ResultAdv:", a)); 
            }
            Debug.Log("AdvReceiver >> Receive >> " + a);
        }
    }


    void IsReadyAdvRecived()
    {
        pnladv.uwpAdvReady = true;
    }
    void IsNotReadyAdvRecived()
    {
        pnladv.uwpAdvReady = false;
    }

    /// <summary>
    /// Only Finished counts a completed view and records its time on the player. Ready leaves
    /// uwpRequestOn unchanged, and any unrecognized result is passed to PromoOtherSponsor as text.
    /// </summary>
    void VideoRewardWsaResult(string result)
    {
        

        if (result == "Finished")
        {
            player.GstUpdt_Incr("nPrVideoOk",null);
            pnladv.uwpRequestOn = false;

            player.sessionVRs++;
            player.lastTimeVR = Time.realtimeSinceStartup;
            pnladv.SponsorPromoOk();
            Debug.Log("AdvReceiver >> VideoRewardCallback: Finished");
        }
        else if (result == "Skipped")
        {
            player.GstUpdt_Incr("nPrVidCancel",null);
            pnladv.uwpRequestOn = false;
            pnladv.SponsorPromoSkipped();
            Debug.Log("AdvReceiver >> VideoRewardCallback: Skipped");
        }
        else if (result == "Ready")
        {
            pnladv.uwpAdvReady = true;
            Debug.Log("AdvReceiver >> AdvReceiver >> VideoRewardCallback: Ready");
        }
        else if (result == "Failed")
        {
            pnladv.uwpRequestOn = false;
            pnladv.SponsorPromoFail();
            Debug.Log("AdvReceiver >> VideoRewardCallback: Failed");
        }
        else
        {
            pnladv.uwpRequestOn = false;
            pnladv.PromoOtherSponsor(result);
            Debug.Log("AdvReceiver >>  VideoRewardCallback:  Other >> " + result);
        }

    }


    string GetResult(string token, string s)
    {
        if (token == null) { return string.Empty; }
        if (s == null) { return string.Empty; }
        if (!s.StartsWith(token)) { return string.Empty; }
        int lt = token.Length;
        // A message that is only the token yields an empty result, which VideoRewardWsaResult
        // handles as an unrecognized result.
        if (s.Length <= lt) { return string.Empty; }
        return s.Substring(lt);
    }
}
