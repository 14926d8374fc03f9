/*
 * Sends Firebase invites with localized text and an optional group referral. It also listens for
 * incoming invites, takes the group name from the deep link, checks it against the player's config
 * and a server query, and adds the group to the player. Every outcome is shown as a message in one
 * panel that scales in and closes itself after timeToAutoClose. Before each new message, the
 * waitandClose and showinvitemsg coroutines are stopped, so only one close timer and one message
 * sequence run at a time. Traducc reads texts through ixdicc, which InicTxts fills.
 */
using UnityEngine;
using System.Collections;
using System.Threading.Tasks;
using Firebase.Invites;

using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Networking;

public class InvitesCtrlr : MonoBehaviour 
{

    public naveCtrlr player;
    public RepoLangs repoLangs;

    public RectTransform rtShowPanel;
    [Space(10)]
    public UnityEngine.UI.Text txInviteSent;
    [Space(10)]
    public bool animUseCurves = false;
	public RectTransform rtSAutoScalePanel;
    [Space(10)]


    public string dlurl = "https://invites.example/link";
    public string urlImagen = "https://images.example/itsLogicBrain.jpg";
    public float timeToAutoClose = 4f;

    public bool scaleX = true;
    public bool scaleY = true;
    public AnimationCurve acOpen = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public AnimationCurve acClose = AnimationCurve.EaseInOut(0f, 1f, 1f, 0f);
    public float timeAnim = 0.4f;
    public float timeAnimOff = 0.3f;
    public AnimationCurve acAutoScale = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public float timeAnimAutoScale = 0.4f;
    /// <summary>
    /// Handle of the running WaitAndExit timer, kept so a newer message can cancel it before it
    /// closes the panel early.
    /// </summary>
    Coroutine waitandClose;
	Coroutine showinvitemsg;

    [Space(10)]
    public string[] txdicc;
    /// <summary>
    /// Maps each local text index to an index in player.dicc1.
    /// </summary>
    public int[] ixdicc;
    /// <summary>
    /// First slot in language 0 of repoLangs. With 600, the 14 texts occupy slots 600 to 613.
    /// </summary>
    public int repolangIxStart = 600;

    public string fr1;
    public string fr2;
    public string fr3;

    [ContextMenu("Inic Txts")]
    void InicTxts()
    {
        txdicc = new string[14];
        ixdicc = new int[14];

        txdicc[0] = "Invites itsLogic";
        txdicc[1] = "Please try itsLogic! ";
        txdicc[2] = "It's awesome.";
        txdicc[3] = "and join the group: ";
        txdicc[4] = "itsLogic is a game of pure logic";
        txdicc[5] =  "Invitation canceled.";
        txdicc[6] =  "Invitation encountered an error";
        txdicc[7] = "invites sent successfully.";
        txdicc[8] = "invitation to group ";
        txdicc[9] = " accepted";
        txdicc[10] = "You have an invitation to join the group";
        txdicc[11] = ", but you already have the maximum number of groups allowed. You can delete some and register the new group";
        txdicc[12] = "accepted, group has been added";
        txdicc[13] = "Download for free";

        // The target array must hold at least repolangIxStart + 14 entries (614 with the default
        // start). Otherwise nothing is copied and ixdicc keeps the zeros it was just created with.
        if (repoLangs.arrLangs[0].arrayStrings.Length < repolangIxStart + txdicc.Length)
        {
            Debug.Log("haz espacio en repo arrLangs");
            return;
        }
        for (int i = 0; i < txdicc.Length; i++)
        {
            repoLangs.arrLangs[0].arrayStrings[repolangIxStart + i] = txdicc[i];
            ixdicc[i] = repolangIxStart + i;
        }


    }
    /// <summary>
    /// Returns an empty string, rather than throwing, when the local index or the mapped dicc1
    /// index is out of range. Missing language data therefore shows as blank text.
    /// </summary>
    string Traducc(int ixtx)
    {
        if (ixtx < 0 || ixtx >= ixdicc.Length)
        {
            return string.Empty;
        }
        int ixr = ixdicc[ixtx];
        if (ixr < 0 || ixr >= player.dicc1.Length)
        {
            return string.Empty;
        }
        return player.dicc1[ixr];
    }
    public void Switch()
    {
        // Uses activeInHierarchy, so a panel under an inactive parent counts as hidden and is
        // switched on.
        if (rtShowPanel.gameObject.activeInHierarchy)
        {
            SwitchOff();
        }
        else
        {
            SwitchOn();
        }
    }
    public void SwitchOn()
    {
        // Sets X scale to zero before activation so the panel does not appear for a frame at full
        // size. DoFillInPanel then sets the starting scale per axis.
        rtShowPanel.localScale = new Vector3(0, 1, 1);
        rtShowPanel.gameObject.SetActive(true);
        StartCoroutine(DoFillInPanel(rtShowPanel, timeAnim));
    }
    public void SwitchOff()
    {
        // Cancels any pending auto-close and message sequence, so a manual close is not followed
        // by a second close or a reopen.
        if(waitandClose != null){
            StopCoroutine(waitandClose);
        }
        waitandClose = null;

		if(showinvitemsg != null){
            StopCoroutine(showinvitemsg);
        }
        showinvitemsg = null;

        if (rtShowPanel.gameObject.activeInHierarchy)
        {
            // DoFillOutPanel deactivates the panel when it finishes; a panel that is not visible
            // is just deactivated at once.
            StartCoroutine(DoFillOutPanel(rtShowPanel, timeAnimOff));
        }
        else
        {
            rtShowPanel.gameObject.SetActive(false);
        }
    }
    public void SendInvite(string group)
    {
        // An empty group gives Traducc(1) + " " + Traducc(2). A group such as "Blue" gives
        // Traducc(1) + " " + Traducc(3) + " Blue".
        Invite invite = new Invite
        {
            TitleText = Traducc(0), // "Invites itsLogic",
            MessageText = Traducc(1) //"Please try itsLogic! ",
				+ ((group == string.Empty) ? " " + Traducc(2) : " " + Traducc(3) + " " + group),
            CallToActionText = Traducc(13), // "Download for free",
            DeepLinkUrl = new System.Uri(dlurl),
            CustomImageUrl = new System.Uri(urlImagen),
            DescriptionText = Traducc(4), // "itslogic is a game of pure logic",
        };


        if (group != string.Empty)
        {
            // The group travels as a referral parameter. The simulated receivers build the
            // matching deep link shape, dlurl + "?Group=" + escaped name, which HandleInviteGroup
            // parses.
            invite.ReferralParameters = new Dictionary<string, string>
           {
                { "Group", group },
           };
        }


        // The continuation runs on the current synchronization context, so HandleSentInvite can
        // touch Unity objects. This needs a call from Unity's main thread, where such a context
        // exists.
        FirebaseInvites.SendInviteAsync(invite).
            ContinueWith(HandleSentInvite, TaskScheduler.FromCurrentSynchronizationContext());
    }
    /// <summary>
    /// Shows a send result without Firebase: 0 means canceled, 1 means error, and any other value
    /// means success. The success text carries no count.
    /// </summary>
    public void SimulaInvitesSent(int result)
    {
        if (result == 0)
        {
            player.PlayAudioHud(player.warning);
            txInviteSent.text = Traducc(5); // "Invitation canceled.";
        }
        else if (result == 1)
        {
            player.PlayAudioHud(player.queNo);
            txInviteSent.text = Traducc(6); // "Invitation encountered an error";
        }
        else
        {
            player.PlayAudioHud(player.acierto);
            txInviteSent.text = " " + Traducc(7); //"invites sent successfully.";
        }

        if (waitandClose != null)
        {
            StopCoroutine(waitandClose);
        }
        waitandClose = null;

		if(showinvitemsg != null){
            StopCoroutine(showinvitemsg);
        }
        showinvitemsg = null;


        // SwitchOn restarts the scale from zero even when the panel is already visible; there is
        // no fade-out first, unlike DoShowInvitesMsg.
        SwitchOn();
        waitandClose = StartCoroutine(WaitAndExit(timeToAutoClose));
    }
    void HandleSentInvite(Task<SendInviteResult> sendTask)
    {
        string txt = string.Empty;

        // Canceled and faulted are checked before IsCompleted, because IsCompleted is also true
        // for those two final states.
        if (sendTask.IsCanceled)
        {
            Debug.Log("Invitation canceled.");
            txt = Traducc(5); // "Invitation canceled.";
        }
        else if (sendTask.IsFaulted)
        {
            Debug.Log("Invitation encountered an error:");
            Debug.Log(sendTask.Exception.ToString());
            txt = Traducc(6); // "Invitation encountered an error";
        }
        else if (sendTask.IsCompleted)
        {
            // Counts the returned ids by enumerating them; a null result or null id list gives 0.
            int nInvitesSent = 0;
            if (sendTask != null)
            {
                if (sendTask.Result != null)
                {
                    if (sendTask.Result.InvitationIds != null)
                    {
                        foreach (string id in sendTask.Result.InvitationIds)
                        {
                            nInvitesSent++;
                        }
                    }
                }
            }
            Debug.Log("SendInvite: " + nInvitesSent + " invites sent successfully.");
            txt = nInvitesSent + " " + Traducc(7); // "invites sent successfully.";
            // Adds the count to the "nInvSend" stat, even when it is zero.
            player.GstUpdt_Suma("nInvSend", nInvitesSent);
        }
        // Canceled and faulted sends are also reported to the user through the panel.
        ShowInvitesMsg(txt);
    }

    [ContextMenu("Simula Receive Invites ERR")]
    void SimulaReceiveInvitesErr()
    {
        txInviteSent.text = "Error occurred received the invite";
    }

    [ContextMenu("Simula Receive Invites 1")]
    public void SimulaReceiveInvites1()
    {
        // Builds a URL of the same shape as a received deep link so it runs through the same parse
        // and check path.
        string qurl = dlurl + "?Group=" + WWW.EscapeURL(fr1);
        HandleInviteGroup(qurl);
    }
    [ContextMenu("Simula Receive Invites 2")]
    public void SimulaReceiveInvites2()
    {
        string qurl = dlurl + "?Group=" + WWW.EscapeURL(fr2);
        HandleInviteGroup(qurl);
    }
    [ContextMenu("Simula Receive Invites 3")]
    public void SimulaReceiveInvites3()
    {
        string qurl = dlurl + "?Group=" + WWW.EscapeURL(fr3);
        HandleInviteGroup(qurl);
    }

    void Start()
    {
        PrepReceiveInvites();
    }

    public void PrepReceiveInvites()
    {
        // Removing the handler before adding it means repeated calls never register
        // OnInviteReceived twice.
        FirebaseInvites.InviteReceived -= OnInviteReceived;
        FirebaseInvites.InviteReceived += OnInviteReceived;
    }

	void OnErrorReceived(object sender, InviteErrorReceivedEventArgs e)
	{
		Debug.LogError("Error occurred received the invite: " + e.ErrorMessage);
	}

    void OnInviteReceived(object sender, InviteReceivedEventArgs e)
    {
        if (e.InvitationId != string.Empty)
        {
            Debug.Log("Invite received: Invitation ID: " + e.InvitationId);
        }
		if (e.DeepLink.ToString () != string.Empty)
        {

            Debug.Log("Invite received: Deep Link: " + e.DeepLink);
            // The whole deep link is passed on; the group name is taken from it by searching for
            // the marker.
            HandleInviteGroup(e.DeepLink.ToString());
        }
 
    }

    void HandleInvite(Task convertInvite)
    {
    }
    void OnInviteNotReceived(object sender, System.EventArgs e)
    {
    }


    void HandleInviteGroup(string qurl)
    {
        Debug.Log("HandleInviteGroup  >> url: " + qurl);
        string qgroup = string.Empty;
        int urlLength = qurl.Length;

        // Example: ".../link?Group=Blue%20Team" gives ix at the '?', ix2 = ix + 7 just past
        // "?Group=", substring "Blue%20Team", and after unescaping "Blue Team". Everything after
        // the marker becomes the name.
        int ix = qurl.IndexOf("?Group=");
        if (ix < 0)
        {
            Debug.Log("HandleInviteGroup  >> Sin group: ");
            return;
        }
        int ix2 = ix + 7;
        // A marker at the very end means an empty name, so no check is made.
        if (ix2 >= urlLength)
        {
            Debug.Log("HandleInviteGroup  >> Sin group: ");
            return;
        }
        qgroup = qurl.Substring(ix2);
        Debug.Log("HandleInviteGroup  >> group  >> escaped: " + qgroup);

        qgroup = WWW.UnEscapeURL(qgroup);
        Debug.Log("HandleInviteGroup  >> group  >> un escaped: " + qgroup);

        ChkInviteGroup(qgroup);
    }
    public void ChkInviteGroup(string qGrupo)
    {
        // Without a current config, nothing is checked and no message is shown.
        if(player.cfgActual == null){
            Debug.Log("ChkInviteGroup  >> cfgActual null  >> group : " + qGrupo);
            return;
        }
        int ix = player.FindFriendEnCfgFriends(qGrupo);

        // The group is already stored, so the "accepted" message is shown with no server query.
        if (ix >= 0)
        {
            Debug.Log("ChkInviteGroup  >> grupo ya existe  >> group : " + qGrupo);
            string txt = Traducc(8) + " <color=black>" + qGrupo + "</color>" + Traducc(9);
            ShowInvitesMsg(txt);
            return;
        }

        // A full list gets the capacity message; a null friends array counts as having room.
        if (player.cfgActual.friends != null &&
            player.cfgActual.friends.Length >= player.maxFriends)
        {
            Debug.Log("ChkInviteGroup  >> num, max de grupos  >> group : " + qGrupo);
            string txt = Traducc(10) + " <color=black>" + qGrupo + " </color>" + Traducc(11);
            ShowInvitesMsg(txt);
            return;
        }

        // Only one server query runs at a time; a newer invite cancels the previous query
        // coroutine.
        if (qryFriendsCorout != null)
        {
            StopCoroutine(qryFriendsCorout);
        }
        qryFriendsCorout = null;
        qryFriendsCorout = StartCoroutine(QueryFriends(qGrupo));

    }

    Coroutine qryFriendsCorout;
    public UnityEngine.UI.Image imgChk;
    public GroupDef fDef;
    /// <summary>
    /// Spin speed of imgChk, in degrees per second, while the query waits.
    /// </summary>
    public float velocRotImChking = 90f;
    /// <summary>
    /// Query outcome: 1 means the group exists and parsed, 2 means it does not exist, and 3 means
    /// an error, timeout or bad response.
    /// </summary>
    public int qryExist = -1;

    IEnumerator QueryFriends(string s)
    {
        Debug.Log("ChkInviteGroup  >>QueryFriends  >> group : " + s);
        if(imgChk != null){
            imgChk.transform.localEulerAngles = Vector3.zero;
        }
        

        float timeStart = Time.realtimeSinceStartup;


        WWWForm form = new WWWForm();
        form.AddField("tGrupo", s);
        UnityWebRequest w = new UnityWebRequest();
        w = UnityWebRequest.Post(player.srvUrl + player.srvPagGetFriends, form);
        w.chunkedTransfer = false;
        // Request timeout in whole seconds, floored from player.timeout + 1 so it is never below
        // the local wait. For example, 5.5 becomes 6.
        w.timeout = Mathf.FloorToInt(player.timeout + 1.0f);
        w.useHttpContinue = false;
        yield return new WaitForSeconds(0.1f);

        var wop = w.SendWebRequest();
        yield return new WaitForSeconds(0.1f);

        // The timer restarts after sending, so the two 0.1 s waits do not count against
        // player.timeout.
        timeStart = Time.realtimeSinceStartup;
        bool estimeout = true;
        // Polls once per frame in real time. The loop ends early only when the request is done and
        // the body is non-empty. A finished request with an empty body keeps waiting and ends up
        // reported as a timeout.
        while (Time.realtimeSinceStartup < (timeStart + player.timeout))
        {

            if(imgChk != null){
                Vector3 rot = imgChk.transform.localEulerAngles;
                // Uses Time.deltaTime so the spin keeps the same speed at any frame rate.
                rot.z += velocRotImChking * Time.deltaTime;
                imgChk.transform.localEulerAngles = rot;
            }


            if (wop.isDone && w.isDone) {	

				if (string.IsNullOrEmpty (w.downloadHandler.text)) {
					// WaitForSecondsRealtime(0) resumes on the next frame.
					yield return new WaitForSecondsRealtime(0);
					continue;
				}
				estimeout = false;
				break;
			}
			else {
				yield return new WaitForSecondsRealtime(0);
			}
        }
        if(imgChk != null){
            imgChk.transform.localEulerAngles = Vector3.zero;
        }

        if(estimeout == true){
            Debug.Log("Error >> QueryFriends >> " + s + "  >>  timeout");
            qryExist = 3;
        }else if (!string.IsNullOrEmpty (w.error)) {
			Debug.Log("Error >> QueryFriends >> " + s + "  >> " + w.error);
            qryExist = 3;
		} else {
			// The first three characters are a status code: "000" means a bad or empty name, "001"
			// means not found, "100" means found. For "100", the text from index 4 holds
			// name;cto;grado;comodines. For example, "100 Blue;12;3;2" gives gn "Blue", gc 12, gg
			// 3, gcf 2.
			string ret = w.downloadHandler.text;
			Debug.Log("QueryFriends >> "+s+" >> ret ok >> " + ret );

            if(string.IsNullOrEmpty(ret)){
                Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr es nula o vacia ");
                qryExist = 3;
            }else if(ret.Length < 3){
                Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                qryExist = 3;
            }else{

                string cod = ret.Substring(0,3);
                if(cod == "000"){
                    Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> nombre del grupo vacio o incorecto");
                    qryExist = 3;
                }else if(cod == "001"){
                    Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> nombre del grupo NO existe");
                    qryExist = 2;
                }else if(cod == "100"){
                    Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> nombre del grupo SI existe");
                    qryExist = 1;

                    // Under five characters, nothing remains after the code and the skipped fourth
                    // character.
                    if(ret.Length < 5){
                        Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> nombre del grupo existe, pero la respuesta no es valida");
                        qryExist = 3;
                    }else{
                        string restxt = ret.Substring(4);
                        string[] arr = restxt.Split(';');
                        if(arr.Length < 4){
                            Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> no hay 4 elementos");
                            qryExist = 3;
                            // Pads missing fields with null so that arr[0] to arr[3] can be read
                            // without an exception. Null fields fail the name compare and
                            // TryParse, while qryExist is already 3.
                            System.Array.Resize(ref arr, 4);
                        }
                        string gn = arr[0];
                        // The returned name must equal the queried one exactly, including case.
                        if(arr[0] != s){
                            Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el nombre del grupo no coincide");
                            qryExist = 3;
                        }
                        int gc = 0;
                        if(!int.TryParse(arr[1], out gc)){
                            Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el cto del grupo no es correcto");
                            qryExist = 3;
                        }
                        int gg = 0;
                        if(!int.TryParse(arr[2], out gg)){
                            Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el grado del grupo no es correcto");
                            qryExist = 3;
                        }
                        int gcf = 0;
                        if(!int.TryParse(arr[3], out gcf)){
                            Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> nombre del grupo existe, error parsing respuesta >> el factor comodines del grupo no es correcto");
                            qryExist = 3;
                        }
                        // Any failed check above lowers qryExist from 1 to 3, so fDef is built
                        // only when every field passed.
                        if(qryExist == 1){
                            fDef = new GroupDef(gn, gc, gg, gcf);
                            Debug.Log("QueryFriends >>  recibido info del grupo >>  nombre: "+gn+"    cto: "+gc+"   grad: "+gg+"    comods: "+gcf);
                        }
                    }
                }else{
                    Debug.Log("QueryFriends >> "+s+"  >>  respuesta del srvr >> no tiene un codigo de respueta correcto: " + cod);
                    qryExist = 3;
                }
            }
		}
		// Released here because the response has been fully read.
		w.Dispose();

        if(imgChk != null){
            imgChk.transform.localEulerAngles = Vector3.zero;
        }

        if(qryExist == 1 && fDef != null){
            player.PlayAudioHud(player.acierto);
            // Only a successful parse leads to adding the group; outcomes 2 and 3 play the error
            // sound and show no message.
            CreateNewFriends(fDef);
        }else if(qryExist == 2){
            Debug.Log("ChkInviteGroup  >> QueryFriends  >> grupo no existe  >> group : " + s);
            player.PlayAudioHud(player.queNo);
        }else if(qryExist == 3){
            Debug.Log("ChkInviteGroup  >> QueryFriends  >> error al consultar DB  >> group : " + s);
            player.PlayAudioHud(player.queNo);
        }
        
    }
    /// <summary>
    /// Adds the group to the player, increments the "nFrJoin" stat, logs a Firebase join-group
    /// analytics event with the group name, and shows the success message.
    /// </summary>
    public void CreateNewFriends(GroupDef fDef)
    {
        player.AddInviteFriends(fDef);
        Debug.Log("Added friends: " + fDef.gName);
        player.GstUpdt_Incr("nFrJoin");
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventJoinGroup
               , Firebase.Analytics.FirebaseAnalytics.ParameterGroupId
               , fDef.gName);
        
        string txt = Traducc(8) + " <color=black>" + fDef.gName + "</color> " + Traducc(12);
        ShowInvitesMsg(txt);
    }
    /// <summary>
    /// Cancels the previous timer and message sequence, then starts a fresh one. Rapid messages
    /// replace each other, and the auto-close restarts for the newest one.
    /// </summary>
    public void ShowInvitesMsg(string s)
    {
        if(waitandClose != null){
            StopCoroutine(waitandClose);
        }
        waitandClose = null;

        if(showinvitemsg != null){
            StopCoroutine(showinvitemsg);
        }
        showinvitemsg = null;

        showinvitemsg = StartCoroutine(DoShowInvitesMsg(s));
    }
    IEnumerator DoShowInvitesMsg(string s)
    {
        // A visible panel first animates out, which also deactivates it, so the text changes while
        // the panel is hidden; then it scales back in.
        if (rtShowPanel.gameObject.activeInHierarchy)
        {
            yield return StartCoroutine(DoFillOutPanel(rtShowPanel, timeAnimOff));
        }

        txInviteSent.text = s;
        SwitchOn();
        // Stores the timer so a later message or SwitchOff can cancel it.
        waitandClose = StartCoroutine(WaitAndExit(timeToAutoClose));
    }

    IEnumerator WaitAndExit(float delay)
    {
		yield return new WaitForSeconds(delay);
        // Clears the handle first, so SwitchOff does not try to stop this coroutine, which is
        // still running.
        waitandClose = null;
        SwitchOff();
    }
    /// <summary>
    /// Scales only the axes chosen by scaleX and scaleY, from 0 to 1 over timeToFill seconds of
    /// Time.time. The default easing is sin(t·π/2): with 0.4 s, at 0.2 s t = 0.5 and the factor is
    /// about 0.707. The final scale is forced to 1.
    /// </summary>
    IEnumerator DoFillInPanel(RectTransform rt, float timeToFill)
    {

        float duration = timeToFill;
        float starttime = Time.time;


        float scX = scaleX ? 0f : 1f;
        float scY = scaleY ? 0f : 1f;
        rt.localScale = new Vector3(scX, scY, 1f);


        float ctime;
        while (true)
        {
            ctime = Time.time - starttime;
            if (ctime > duration)
            {
                break;
            }
            float t = ctime / duration;

            float factor = animUseCurves ? (acOpen.Evaluate(t)) : (Mathf.Lerp(0f, 1f, Mathf.Sin(t * Mathf.PI * 0.5f)));
            rt.localScale = new Vector3((scaleX ? factor : 1f), (scaleY ? factor : 1f), 1);

            // Resumes next frame. Because timing uses scaled Time.time, the animation does not
            // advance while Time.timeScale is 0.
            yield return new WaitForSeconds(0);
        }
        rt.localScale = new Vector3(1f, 1f, 1);
    }
    /// <summary>
    /// Mirror of DoFillInPanel, with default easing cos(t·π/2) going from 1 to 0.
    /// </summary>
    IEnumerator DoFillOutPanel(RectTransform rt, float timeToFill)
    {

        float duration = timeToFill;
        float starttime = Time.time;

        rt.localScale = new Vector3(1f, 1f, 1f);

        float ctime;
        while (true)
        {
            ctime = Time.time - starttime;
            if (ctime > duration)
            {
                break;
            }
            float t = ctime / duration;

            float factor = animUseCurves ? acClose.Evaluate(t) : Mathf.Lerp(0f, 1f, Mathf.Cos(t * Mathf.PI * 0.5f));
            rt.localScale = new Vector3((scaleX ? factor : 1f), (scaleY ? factor : 1f), 1);

            yield return new WaitForSeconds(0);
        }
        // Ends in the same state SwitchOn sets up: X scale zero and the panel inactive, whatever
        // scaleX and scaleY are.
        rt.localScale = new Vector3(0f, 1f, 1);
        rt.gameObject.SetActive(false);
    }
}
