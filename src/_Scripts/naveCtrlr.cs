/*
 * Loads a stored game line and language dictionaries from disk, builds the list of selectable
 * circuits (world circuits followed by friend groups), finds the current user, group and circuit
 * in the config, and keeps the current high-score table in step with a server. RestorCfg is the
 * main entry point: it takes a stored or factory config, migrates it by idVersion, clones it into
 * cfgActual, applies audio and UI settings, resolves the current user, group, circuit and per-user
 * circuit record, then sends analytics and network requests. The high-score path runs
 * AsignHsActual, then ChkSrvrHS, then the QueryHs coroutine. Depending on the reply, it either
 * merges the remote table through HsActualRemoteUpdate or marks the icon as not updated and
 * schedules a delayed retry through RetryGetOwns, which runs AsignHsActual again. Most methods
 * read and write the shared state cfgActual, gameCircuits, scoreActual, userCtos and the coroutine
 * handles corutQryHs and coRetryHss.
 */
using System;
using System.Collections;

using System.IO;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

using Firebase.Analytics;

using UnityEngine.Networking;

public partial class naveCtrlr : MonoBehaviour {

    /// <summary>
    /// Returns the first line of a stored game file, or an empty string when the file is missing,
    /// reading throws, or the line is null or empty. With fullpath false, the name "x" becomes
    /// dataPath + "/WebPlayerTemplates/games/x.gam"; with fullpath true, fname is used as the path
    /// unchanged.
    /// </summary>
    public string GetGameStoredToJson(string fname, bool fullpath = false) {
        string fn = fullpath ? fname : Application.dataPath + "/WebPlayerTemplates/games/" + fname + ".gam";
        if (!File.Exists(fn)) {
            Debug.Log("LoadCfgGameStoredToDisk  >> File not found: " + fn);
            return string.Empty;
        }
        string jsonStored = string.Empty;

        try {
            StreamReader theReader = new StreamReader(fn);
            // Only one line is read, so the stored content must sit on a single line; anything
            // after the first newline is ignored.
            jsonStored = theReader.ReadLine();
            theReader.Close();

        } catch (Exception e) {
            Debug.Log("LoadCfgGameStoredToDisk >> configuracion en  " + fn + " no es valida");
            return string.Empty;
        }

        // ReadLine gives null for an empty file, so both null and zero-length collapse to the same
        // empty-string result that callers treat as nothing stored.
        if (jsonStored == null) { return string.Empty; }
        if (jsonStored.Length == 0) { return string.Empty; }
        return jsonStored;
    }


    #region controles IL



    /// <summary>
    /// With no filename, the path is repoLangs.name + "/" + langs0[qDicc], so qDicc must then be a
    /// valid index into langs0.
    /// </summary>
    void LoadLangFromDisk(int qDicc, string filename = "") {
        DiscoLangs.LeeDicc(repoLangs.arrLangs, qDicc, filename == string.Empty ? repoLangs.name + "/" + langs0[qDicc] : filename);
    }



    #endregion

    #region misc funciones de control en general


    /// <summary>
    /// Rebuilds gameCircuits from scratch. World circuits come first as "w" entries keyed by their
    /// position i, followed by one "f" entry per friend group built from that group's fields.
    /// Example: 3 kcircuits and 2 friends give 5 entries, with the groups at indices 3 and 4. Null
    /// arrays count as zero.
    /// </summary>
    public void MountGameCircuits() {

        int circtst = (gamedefsCtrlr.kcircuits!=null) ? gamedefsCtrlr.kcircuits.Length:0;
        int frndtst = (cfgActual.friends!=null) ? cfgActual.friends.Length : 0;

        gameCircuits = new GameCircuit[circtst+ frndtst];

        for(int i=0; i< circtst; i++) {
            gameCircuits[i] = new GameCircuit("w", i, -1 , string.Empty, gamedefsCtrlr.kcircuits[i].uName, 1);
        }


        for(int i=0; i< frndtst; i++) {
            gameCircuits[i+ circtst] = new GameCircuit("f", cfgActual.friends[i].gCto, cfgActual.friends[i].gGrades, cfgActual.friends[i].sGrades, cfgActual.friends[i].gName, cfgActual.friends[i].fComodines);
        }
    }


    /// <summary>
    /// Matches on wf first, then on cName for group entries or on kCto for world entries. Returns 0
    /// when no circuit is set or nothing matches, so callers fall back to the first entry.
    /// </summary>
    public int FindIxGameCircuitActual() {

        if (cfgActual.gameCircuitActual == null) { return 0; }

        GameCircuit gcir = cfgActual.gameCircuitActual;

        for(int i=0; i< gameCircuits.Length; i++) {
            bool confirmado = false;
            if(gcir.wf == gameCircuits[i].wf) {

                if(gcir.wf=="f" && gcir.cName == gameCircuits[i].cName) {
                    confirmado = true;
                }

                if(gcir.wf=="w" && gcir.kCto == gameCircuits[i].kCto) {
                    confirmado = true;
                }

                if(confirmado) {
                    return i;
                }
            }
        }
        return 0; // si no lo encuentra al final
    }




    /// <summary>
    /// Matches users by uName and takes the first match. Falls back to index 0 when no current user
    /// is set or the name is not found.
    /// </summary>
    public int FindIxUserActual() {
        if (cfgActual.uUser == null) { return 0; }

        for(int n = 0; n < cfgActual.users.Length; n++) {
            if (cfgActual.uUser.uName == cfgActual.users[n].uName) {
                return n;
            }
        }
        return 0;
    }



    /// <summary>
    /// Returns -1 only when there are no groups at all. When groups exist but none is selected or
    /// the selected name is missing, it returns 0 (the first group), so -1 and 0 mean different
    /// things to callers.
    /// </summary>
    public int FindIxFriendsActual() {
        if (cfgActual.friends == null) { return -1; }
        if (cfgActual.friends.Length < 1) { return -1; }

        if (cfgActual.uFriends == null) { return 0; }

        for(int i=0; i < cfgActual.friends.Length; i++) {
            if (cfgActual.uFriends.gName == cfgActual.friends[i].gName) {
                return i;
            }
        }
        return 0;
    }


    /// <summary>
    /// Picks or creates scoreActual. A world circuit uses the fixed hsWorld slot at kCto, and an
    /// out-of-range kCto logs an error and calls Quit. A group circuit looks up hsFriends by group
    /// name; when the name is absent, the array grows by one, a new empty table goes at the end,
    /// and it becomes scoreActual. Example: 2 tables and a missing group name give a 3-element
    /// array with the new table at index 2. The user's record is then checked into the table and
    /// sent to the server.
    /// </summary>
    public void AsignHsActual() {
        string hsName = cfgActual.gameCircuitActual.wf == "w" ? "world" : cfgActual.gameCircuitActual.cName;
        if (cfgActual.gameCircuitActual.wf == "w") {
            int cto = cfgActual.gameCircuitActual.kCto;
            if (cto < 0 || cto >= cfgActual.hsWorld.Length) {
                Debug.LogError("RestorCfg >> !!!! raro raro >>  gameCircuitActual.kCto = " + cto);
                Quit();
            } else {
                scoreActual = cfgActual.hsWorld[cto];
            }
        } else {
            // A null hsFriends counts as length 0, so the append path then creates a one-element
            // array.
            int len = (cfgActual.hsFriends != null) ? cfgActual.hsFriends.Length : 0;
            bool encontrado = false;
            for (int i = 0; i < len; i++) {
                if (cfgActual.hsFriends[i].hsName == hsName) {
                    encontrado = true;
                    scoreActual = cfgActual.hsFriends[i];
                    break;
                }

            }

            if (!encontrado) {
                CfgHS[] tmp = new CfgHS[len + 1];
                for (int i = 0; i < len; i++) {
                    tmp[i] = cfgActual.hsFriends[i];
                }

                tmp[len] = new CfgHS(hsName, cfgActual.gameCircuitActual.kCto, new HsReg[0]);
                cfgActual.hsFriends = tmp;
                scoreActual = cfgActual.hsFriends[len];
            }
        }

        HsReg hsr0 = GetHsrUserActual();
        // The flag returned by ChkScore is passed along so that QueryHs can send -1 instead of the
        // stored idUpdate when the local table has just changed.
        bool scoreLocalUpdated = scoreActual.ChkScore(hsr0, 10);

        ChkSrvrHS(scoreActual, hsr0, scoreLocalUpdated);
    }



    /// <summary>
    /// Builds the current user's record for circuit qCto from the selected grade, the star points
    /// for that grade and the circuit's total points. Star points stay 0 when userCtoIx finds no
    /// user record (a negative index).
    /// </summary>
    HsReg GetHsrUserActual() {

        GameCircuit gc = cfgActual.gameCircuitActual;

        int selGrado = SelectGradoActual(gc.qCto);

        int fp = userCtoIx(gc.qCto, selGrado);
        int ptstar = 0;
        if (fp >= 0) {
            ptstar = GetStarGrado(gc.qCto, selGrado, userCtos[fp].gradPuntos);
        }
        int ptstd = GetTotCtoPuntos(userCtos, gc.qCto);

        HsReg hsReg = new HsReg(cfgActual.uUser.uName, cfgActual.uid, cfgActual.uUser.sAvatar, selGrado, ptstar, ptstd);

        return hsReg;
    }




    /// <summary>
    /// While a query is in flight (status 1), a press only plays the rejection sound. Otherwise it
    /// queries the server with scoreLocalUpdated false, so the stored idUpdate is sent.
    /// </summary>
    public void ChkScoreActual() {

        if (cImHsStatus == 1) {
            PlayAudioHud(queNo);
            return;
        }
        PlayAudioHud(click);

        HsReg hs0 = GetHsrUserActual();

        ChkSrvrHS(scoreActual, hs0, false);
    }



    /// <summary>
    /// Status 0 means idle, 1 waiting for the server and 2 not updated. Any other value is stored
    /// but leaves the colour unchanged. The stored status is also what ChkScoreActual checks to
    /// block repeat presses.
    /// </summary>
    void HsStatusColor(int qStatus) {
        cImHsStatus = qStatus;

        if (cImHsStatus == 0) { imHsCommOn.color = cImHsIdle; }
        else if (cImHsStatus == 1) { imHsCommOn.color = cImHsWaitingSrv; }
        else if (cImHsStatus == 2) { imHsCommOn.color = cImHsNotUpdated; }
    }



    /// <summary>
    /// Stops any running query before starting a new one, so at most one QueryHs tracked by
    /// corutQryHs runs at a time. QueryHs clears the handle itself when it finishes.
    /// </summary>
    public void ChkSrvrHS(CfgHS score, HsReg hsr, bool scoreLocalUpdated) {

        #region update network icon. status conex etc

        HsStatusColor(1);
        imHsCommOn.transform.localEulerAngles = Vector3.zero;

        if (corutQryHs != null) {
            StopCoroutine(corutQryHs);
        }
        #endregion


        Debug.Log("ChkSrvrHS start >> score: " + score.hsName + "    cto: " + score.qCto + "    idScoreUpdate: " + score.idUpdate + "    user: " + hsr.uName+"   puntos:  "+ hsr.nPuntos);
        corutQryHs = StartCoroutine(QueryHs(score, hsr, scoreLocalUpdated));
    }


    /// <summary>
    /// A null table is ignored. If the returned table's name or circuit no longer matches
    /// scoreActual, because the user switched circuit while the query ran, nothing is merged.
    /// Otherwise the remote data is merged, the user's record is checked in again, and the panel is
    /// flagged and redrawn.
    /// </summary>
    void HsActualRemoteUpdate(CfgHS nuevosSore, bool userEntraHS) {

        if (nuevosSore == null) {
            Debug.Log("HsActualRemoteUpdate end >> score: null ");
            return;
        }

        Debug.Log("HsActualRemoteUpdate end >> score: " + nuevosSore.hsName + "    cto: " + nuevosSore.qCto + "    idScoreUpdate: " + nuevosSore.idUpdate);

        // veamos si se ha cambiado de score
        if (nuevosSore.hsName != scoreActual.hsName || nuevosSore.qCto != scoreActual.qCto) {
            Debug.Log("HsActualRemoteUpdate >>  scoreActual ha cambiado");
        } else {

            scoreActual.UpdateScore(nuevosSore);
            HsReg hs0 = GetHsrUserActual();
            scoreActual.ChkScore(hs0, 10);

            hsCtrlr.hsHasChanged = true;
            hsCtrlr.UpdatePanelHs();
        }

    }


    /// <summary>
    /// Posts uid, version and language, then polls every frame for up to timeout + 5 seconds of
    /// real time. A finished request with an empty body keeps polling, so an empty reply ends as a
    /// timeout. The reply starts with a three-character code. "100" followed by a separator
    /// character passes everything from index 4 to appmsg.ShowAppMsg; "000" and any other code do
    /// nothing.
    /// </summary>
    IEnumerator DoGetAppMsg(string qUid, string qVer, string qLang) {


        WWWForm form = new WWWForm();
        form.AddField("tId", qUid);
        form.AddField("tVer", qVer);
        form.AddField("tLang", qLang);

        UnityWebRequest w = new UnityWebRequest();
        w = UnityWebRequest.Post(srvUrl + srvPagGetAppMsg, form);
        w.chunkedTransfer = false;
        w.timeout = Mathf.FloorToInt(timeout + 5);
        w.useHttpContinue = false;

        yield return new WaitForSeconds(0.1f);

        UnityWebRequestAsyncOperation wop = w.SendWebRequest();

        yield return new WaitForSeconds(0.1f);

        // The clock starts after the two 0.1 s pauses, so the total wait is about timeout + 5.2
        // seconds.
        float timeStart = Time.realtimeSinceStartup;
        bool estimeout = true;
        while (Time.realtimeSinceStartup < timeStart + timeout + 5f) {

            if (wop.isDone && w.isDone) {

                if (string.IsNullOrEmpty(w.downloadHandler.text)) { yield return new WaitForSecondsRealtime(0); continue; }

                estimeout = false;
                break;
            }

            yield return new WaitForSecondsRealtime(0);
        }

        if (estimeout) {
            Debug.Log("Error >> DoGetAppMsg >>  timeout");
            yield break;
        }

        if (!string.IsNullOrEmpty(w.error)) {
            Debug.Log("Error >> DoGetAppMsg >>  respuesta nula o vacia   >> " + w.error);
            yield break;
        }

        string ret = w.downloadHandler.text;

        Debug.Log("DoGetAppMsg >>  ret from pag ok >> " + ret);

        if (string.IsNullOrEmpty(ret)) {
            Debug.Log("QueryHs >> respuesta del srvr es nula o vacia ");
            yield break;
        }

        if (ret.Length < 4) {
            Debug.Log("QueryHs >> respuesta del srvr >> longitud rspuesta menor de 5 caracteres");
            yield break;
        }

        // Example: a reply of five or more characters starting with "100" yields the payload from
        // index 4, skipping the character at index 3.
        string val0 = ret.Substring(0, 3);

        if (val0 == "000") {
            Debug.Log("QueryHs >>  respuesta del srvr >> 000");
            yield break;
        }

        if (val0 == "100") {
            Debug.Log("QueryHs >>  respuesta del srvr >> 100");

            if (ret.Length < 5) {
                Debug.Log("QueryHs >>  respuesta del srvr >> 100 >> longitud menor que 5 chars");

                yield break;
            }

            string jmsg = ret.Substring(4);
            if (appmsg != null) {
                appmsg.ShowAppMsg(jmsg);
            }
            yield break;
        }

        yield break;
    }



    /// <summary>
    /// Copies every request value up front, cloning the table, so changes to scoreActual during the
    /// wait do not alter what is sent. Polls the server while spinning the network icon, turns the
    /// reply code into the flags qryHsOk, hsHasChanged and userEntraHS, and then either merges the
    /// result or schedules a retry.
    /// </summary>
    IEnumerator QueryHs(CfgHS score, HsReg hsr, bool scoreLocalUpdated) {
        #region declaracion variables y preparar qry a servidor
        CfgHS scoreQry = score.Clone();
        string tName = hsr.uName;

        string tId = hsr.uid;
        string tAvatar = hsr.sAvatar;

        string tGrado = hsr.nGrado.ToString();
        string tGrStar = hsr.nGrStar.ToString();
        string tPuntos = hsr.nPuntos.ToString();

        string tHsName = scoreQry.hsName;
        string tHsCto = scoreQry.qCto.ToString();
        // When the local table was just updated by ChkScore, -1 is sent in place of the stored
        // idUpdate.
        string tHsIdUpdate = scoreLocalUpdated ? "-1" : scoreQry.idUpdate.ToString();

        // The table name "world" is the same name AsignHsActual gives world tables. Group fields
        // are taken from the currently selected group and are sent as -1 for world tables.
        bool esW = (score.hsName == "world");
        int ifr = esW ? -1 : FindIxFriendsActual();

        GroupDef fdef = ifr >= 0 ? cfgActual.friends[ifr].Clone() : null;

        string tGrupoCto = esW ? "-1" : fdef.gCto.ToString();
        string tGrupoGrad = esW ? "-1" : fdef.gGrades.ToString();
        string tGrupoComod = esW ? "-1" : fdef.fComodines.ToString();

        string clave = "QueryHs >> score: " + score.hsName + "    cto: " + score.qCto + "    idScoreUpdate: " + score.idUpdate + "    user: " + hsr.uName + "   puntos:  " + hsr.nPuntos;


        bool qryHsOk = false;
        bool userEntraHS = false;
        bool hsHasChanged = false;
        CfgHS retCfgHs = null;



        HsStatusColor(1);

        imHsCommOn.transform.localEulerAngles = Vector3.zero;
        #endregion


        float timeStart = Time.realtimeSinceStartup;
        // The simulated path spins the icon for 2 seconds, then sets success and change
        // independently, each true for 5 of the 10 possible values (a 50% chance). The returned
        // table is a clone of scoreActual, so a simulated change merges the same data back.
        if (simulaQry) { //cierra internet y prueba
            while (Time.realtimeSinceStartup < timeStart + 2) {
                var qy2 = imHsCommOn.transform.localEulerAngles;
                qy2.z -= velocRotImChking * Time.deltaTime;
                imHsCommOn.transform.localEulerAngles = qy2;

                yield return new WaitForSecondsRealtime(0);
            }

            imHsCommOn.transform.localEulerAngles = Vector3.zero;

            qryHsOk = UnityEngine.Random.Range(0, 10) < 5;
            hsHasChanged = UnityEngine.Random.Range(0, 10) < 5;
            retCfgHs = scoreActual.Clone();
        } else {
            WWWForm form = new WWWForm();
            form.AddField("tName", tName);

            form.AddField("tId", tId);
            form.AddField("tAvatar", tAvatar);

            form.AddField("tGrado", tGrado);
            form.AddField("tGrStar", tGrStar);
            form.AddField("tPuntos", tPuntos);

            form.AddField("tHsName", tHsName);
            form.AddField("tHsCto", tHsCto);
            form.AddField("tHsIdUpdate", tHsIdUpdate);

            form.AddField("tGrupoCto", tGrupoCto);
            form.AddField("tGrupoGrad", tGrupoGrad);
            form.AddField("tGrupoComod", tGrupoComod);

            form.AddField("tHs", JsonUtility.ToJson(scoreQry));

            UnityWebRequest w = new UnityWebRequest();
            w = UnityWebRequest.Post(srvUrl + srvPagGetHS, form);
            w.chunkedTransfer = false;
            w.timeout = Mathf.FloorToInt(timeout + 1);
            w.useHttpContinue = false;

            yield return new WaitForSeconds(0.1f);

            UnityWebRequestAsyncOperation wop = w.SendWebRequest();

            yield return new WaitForSeconds(0.1f);

            bool estimeout = true;
            // The deadline counts from timeStart, which was set before the two 0.1 s pauses, so
            // the whole wait is about timeout seconds. The icon turns by velocRotImChking degrees
            // per second in the negative z direction.
            while (Time.realtimeSinceStartup < timeStart + timeout) {
                var qy2 = imHsCommOn.transform.localEulerAngles;
                qy2.z -= velocRotImChking * Time.deltaTime;
                imHsCommOn.transform.localEulerAngles = qy2;

                if (wop.isDone && w.isDone) {
                    // A finished request with an empty body keeps looping until the deadline, so
                    // it is reported as a timeout rather than reaching the empty-reply branch.
                    if (string.IsNullOrEmpty(w.downloadHandler.text)) { yield return new WaitForSecondsRealtime(0); continue; }
                    estimeout = false;
                    break;
                }

                yield return new WaitForSecondsRealtime(0);
            }

            if (estimeout) {
                Debug.Log("Error >> QueryHs >> " + clave + "  >>  timeout");
                qryHsOk = false;
            } else if (!string.IsNullOrEmpty(w.error)) {
                Debug.Log("Error >> QueryHs >> " + clave + "  >> " + w.error);
                qryHsOk = false;
            } else {

                string ret = w.downloadHandler.text;

                Debug.Log("QueryHs >> " + clave + " >> ret from pag ok >> " + ret);

                if (string.IsNullOrEmpty(ret)) {
                    Debug.Log("QueryHs >> " + clave + "  >>  respuesta del srvr es nula o vacia ");
                    qryHsOk = false;
                } else if (ret.Length < 3) {
                    Debug.Log("QueryHs >> " + clave + "  >>  respuesta del srvr >> longitud rspuesta menor de 3 caracteres");
                    qryHsOk = false;
                } else {
                    // Codes "000", "001" and "010" are failures. "102" is success with no change,
                    // "101" is success with a changed table, and "100" is success with a changed
                    // table that the user has entered. Any other code leaves qryHsOk false and is
                    // handled as a failure.
                    string sval0 = ret.Substring(0, 3);

                    if (sval0 == "000") {
                        Debug.Log("QueryHs >> " + clave + "  >>  respuesta del srvr >> nombre de grupo vacio o incorrecto");
                        qryHsOk = false;
                    } else if (sval0 == "001") {
                        Debug.Log("QueryHs >> " + clave + "  >>  datos del srvr >> nombre de usuario vacio o incorrecto");
                        qryHsOk = false;
                    } else if (sval0 == "010") {
                        Debug.Log("QueryHs >> " + clave + "  >>  respuesta del srvr >> error al actualizar");
                        qryHsOk = false;
                    } else if (sval0 == "102") {
                        Debug.Log("QueryHs >> " + clave + "  >>  respuesta del srvr >> qry ok  >> el hs no ha cambiado idUpdate");
                        qryHsOk = true;
                    } else if (sval0 == "101") {
                        Debug.Log("QueryHs >> " + clave + "  >>  respuesta del srvr >> qry ok  >> user no entra pero hs ha cambiado");
                        qryHsOk = true;
                        hsHasChanged = true;
                    } else if (sval0 == "100") {
                        Debug.Log("QueryHs >> " + clave + "  >>  respuesta del srvr >> qry ok  >> user entra en hs y hs ha cambiado");
                        qryHsOk = true;
                        hsHasChanged = true;
                        userEntraHS = true;
                    }

                    // For "101" and "100", the table JSON must start at index 4. A reply shorter
                    // than 5 characters, JSON that fails to parse, or a table for a name or
                    // circuit other than the current scoreActual turns the success into a failure.
                    if (hsHasChanged || userEntraHS) {
                        if (ret.Length < 5) {
                            Debug.Log("QueryImport >> " + clave + "  >>  respuesta del srvr >> cfg existe, pero la respuesta no tiene una longitud es valida");
                            qryHsOk = false;
                        } else {
                            string jsonReImport = ret.Substring(4);

                            try {
                                retCfgHs = JsonUtility.FromJson<CfgHS>(jsonReImport);
                            } catch (Exception e) {
                                retCfgHs = null;
                            }
                            if (retCfgHs == null) {
                                Debug.Log("QueryHs >> " + clave + "  >>  datos del srvr ok pero >> no tiene una configuracion valida");
                                qryHsOk = false;
                            } else if (retCfgHs.hsName != scoreActual.hsName || retCfgHs.qCto != scoreActual.qCto) {
                                Debug.Log("QueryHs >> " + clave + "  >>  datos del srvr ok pero >> scores ha cambiado");
                                qryHsOk = false;
                            }
                        }
                    }

                }
            }

        }

        // Success resets the icon to idle and merges only when something changed. Failure sets
        // status 2, forces a panel refresh and schedules a retry. Clearing corutQryHs at the end
        // tells ChkSrvrHS that no query is running.
        HsStatusColor(qryHsOk ? 0 : 2);
        imHsCommOn.transform.localEulerAngles = Vector3.zero;
        if (qryHsOk) {
            if (hsHasChanged || userEntraHS) {
                HsActualRemoteUpdate(retCfgHs, userEntraHS);
            }
        } else {

            hsCtrlr.hsHasChanged = true;
            hsCtrlr.UpdatePanelHs();
            RetryGetOwns();
        }

        corutQryHs = null;
    }



    /// <summary>
    /// Only one retry can be pending at a time, and at most maxRetryHs retries are made, since this
    /// method only increments vecesRetryHs. The delay grows with each attempt: with timeRetryHs 5
    /// the waits are 5, 10 and 15 seconds.
    /// </summary>
    void RetryGetOwns() {
        if (coRetryHss != null) { return; }
        if (vecesRetryHs < maxRetryHs) {
            vecesRetryHs++;
            coRetryHss = StartCoroutine(WaitAndRetryGetOwns(timeRetryHs * vecesRetryHs));
        }
    }

    /// <summary>
    /// After the delay, AsignHsActual picks the table again and issues a fresh query. Clearing
    /// coRetryHss afterwards allows the next retry.
    /// </summary>
    IEnumerator WaitAndRetryGetOwns(float delay) {
        yield return new WaitForSeconds(delay);

        AsignHsActual();

        coRetryHss = null;
    }


    #endregion






    #region Wf 

    /// <summary>
    /// Finds the record keyed by the current user's name together with "world" or the group name.
    /// If none exists, the array is copied with cloned entries, a new record with empty circuit
    /// data is appended, and its index, equal to the old length, is returned. World records use -1,
    /// -1 and group records use the circuit's kCto and gGrad.
    /// </summary>
    public int FindIxWFCtoActual() {
        string ussName = cfgActual.uUser.uName;

        string wfSelected = cfgActual.gameCircuitActual.wf == "w" ? "world" : cfgActual.gameCircuitActual.cName;

        int len = cfgActual.wfctos.Length;
        for (int i = 0; i < len; i++) {
            if (cfgActual.wfctos[i].uName == ussName && cfgActual.wfctos[i].uFriends == wfSelected) {
                return i;
            }
        }

        CfgUsersCtos[] tmp = new CfgUsersCtos[len + 1];
        for (int i = 0; i < len; i++) {
            tmp[i] = cfgActual.wfctos[i].Clone();
        }

        int tst0 = wfSelected == "world" ? -1 : cfgActual.gameCircuitActual.kCto;
        int tst1 = wfSelected == "world" ? -1 : cfgActual.gameCircuitActual.gGrad;

        tmp[len] = new CfgUsersCtos(ussName, wfSelected, gamedefsCtrlr.GetEmptyWFtUsrCtos(tst0, tst1, string.Empty));
        cfgActual.wfctos = tmp;

        return len;
    }




    /// <summary>
    /// An empty usr means the current user. Returns -1 when no world record exists for that user,
    /// and creates nothing.
    /// </summary>
    public int FindIxUserCtoWorld(string usr = "") {
        if (usr == string.Empty) {
            usr = cfgActual.uUser.uName;
        }
        int len = cfgActual.wfctos.Length;
        for (int i = 0; i < len; i++) {
            if (cfgActual.wfctos[i].uName == usr && cfgActual.wfctos[i].uFriends == "world") {
                return i;
            }
        }

        return -1;
    }





    #endregion

    #region CFG personal


    /// <summary>
    /// Each call returns a new random GUID in its standard hyphenated text form.
    /// </summary>
    string CreateUid() {
        return Guid.NewGuid().ToString();
    }

    /// <summary>
    /// A null qcfg is replaced by the factory config, and isnew becomes "0"; a supplied config
    /// keeps "1". On import, the current stats are kept, origen becomes 2, and the file is saved.
    /// All later work happens on the clone cfgActual; after the clone, qcfg is read only for
    /// idVersion checks.
    /// </summary>
    public void RestorCfg(Cfg0 qcfg, bool esImport=false) {
        Debug.Log("RestoreCfg >> start");

        string isnew = "1";

        if (qcfg == null) {
            isnew = "0";
            qcfg = FactoryCfg();
            qcfg.gst.origen = 0;
        }

        if (esImport) {
            if (cfgActual!=null && cfgActual.gst !=null) {
                qcfg.gst = cfgActual.gst.Clone();
            }
            qcfg.gst.origen = 2;

        }
        

        

        if (qcfg.idVersion < 16) {
            qcfg.showClluesText = true;
        }



        // Configs older than version 200 get several display and novelty settings reset and set
        // updatedVersion. Supplied configs, but not factory ones, then get prNov 9 and prNovActivo
        // 1.
        if (qcfg.idVersion < 200) {
            updatedVersion = true;
            qcfg.esAnot = false;

            qcfg.activeIL = 0;
            qcfg.cluesTxtSize = 1;

            qcfg.prNov = 0;
            qcfg.prNovActivo = 0;

        }

        if(isnew == "1" && qcfg.idVersion < 200) {
            qcfg.prNov = 9;
            qcfg.prNovActivo = 1;
        }

        cfgActual = qcfg.Clone();
        if (cfgActual.sensibSlvs >0 || cfgActual.sensibSlvs > MaxOverScan) {
            cfgActual.sensibSlvs = 0;
        }

        ChkLang(cfgActual.lenguaje);

        pgCtrlrAdv1.SetSensibs(cfgActual.sensibSlvs, cfgActual.sensibScrolls, cfgActual.sensibSys);

        SetAudioFondoVolume(cfgActual.audioFondoVolume);
        SetAudioFxVolume(cfgActual.audioFxVolume);
        SetAudioHudVolume(cfgActual.audioHudVolume);
        SetAudio(cfgActual.audioON);







        // The uid is generated only when empty and is written to disk by a later StoreCfgToDisk
        // call.
        if (cfgActual.uid == string.Empty) {
            cfgActual.uid = CreateUid();
        }

        SetLops();
        SetCluesTextSize();
        SetILActive();

        // USUARIO EN USO
        if (cfgActual.users == null || (cfgActual.users!=null && cfgActual.users.Length<1)) {
            // Guarantees at least one user. uUser is then resolved again by name, falling back to
            // index 0.
            cfgActual.users = new User[1];
            cfgActual.users[0] = new User();
            cfgActual.uUser = cfgActual.users[0].Clone();
        }
        cfgActual.uUser = cfgActual.users[FindIxUserActual()].Clone();


        // DATOS RELEVANTES A DETENER EN CASO DE GRUPO
        int ixgroupactual = FindIxFriendsActual();
        // The selected group is copied only when groups exist; otherwise uFriends is left as it
        // was.
        if (ixgroupactual >= 0) {
            cfgActual.uFriends = cfgActual.friends[ixgroupactual].Clone();
        }





        // CREACION O TRANSFORMACION DE WORLDCTRLS PARA NUEVAS VERSIONES
        if (qcfg.idVersion < 15) {
            // Configs older than version 15 get one empty world record per user, each with an
            // empty user name, so only a user with an empty name matches them in
            // FindIxWFCtoActual.
            cfgActual.wfctos = new CfgUsersCtos[cfgActual.users.Length];
            for (int i = 0; i < cfgActual.users.Length; i++) {
                cfgActual.wfctos[i] = new CfgUsersCtos(string.Empty, "world", gamedefsCtrlr.GetEmptyWFtUsrCtos(-1, -1, string.Empty));
            }
        }


        // CERO
        if (cfgActual.wfctos == null || (cfgActual.wfctos!=null && cfgActual.wfctos.Length<1)) {
            // Guarantees at least one empty world record.
            cfgActual.wfctos = new CfgUsersCtos[1];
            cfgActual.wfctos[0] = new CfgUsersCtos(string.Empty, "world", gamedefsCtrlr.GetEmptyWFtUsrCtos(-1, -1, string.Empty));
        }







        // CIRCUITOS ACTIVOS y de grupo Y WORLDCONTROLS
        int ctosactuales=(gamedefsCtrlr.kcircuits!=null) ? gamedefsCtrlr.kcircuits.Length : 0;


        // Must run before the circuit lookup that follows, which indexes gameCircuits and needs at
        // least one entry.
        MountGameCircuits();






        // CIRCUITO ACTIVO
        cfgActual.gameCircuitActual = gameCircuits[FindIxGameCircuitActual()].Clone();
        

        // World play builds circuits without group parameters; group play passes the group's
        // circuit key and grade.
        if (cfgActual.gameCircuitActual.wf=="w") {
            gamedefsCtrlr.CreateWFCircuits(-1, -1);
        } else {
            gamedefsCtrlr.CreateWFCircuits(cfgActual.gameCircuitActual.kCto, cfgActual.gameCircuitActual.gGrad);
        }


        // RECORD USUARIO CTO ACTUAL
        int ic = FindIxWFCtoActual();
        // Arrays are references, so userCtos and gamedefsCtrlr.userCtos are the very array stored
        // in the config record; changes through either one reach the config.
        userCtos = cfgActual.wfctos[ic].uCtos;
        gamedefsCtrlr.userCtos = userCtos; // from wfctos

        // AJUSTAR ACTIVO
        if (cfgActual.gameCircuitActual.wf == "w") {
            // For world play, the user's active circuit, when it falls inside the world circuit
            // count, replaces qCto, and the current circuit is then resolved again.
            int ictoact = GetUserCtoActivo();
            if (ictoact >= 0 && ictoact < ctosactuales) { // en wf se actualiza el cto activo del usuario
                cfgActual.gameCircuitActual.qCto = ictoact;

                cfgActual.gameCircuitActual = gameCircuits[FindIxGameCircuitActual()].Clone();
                
            }
        }

        if (cfgActual.hsWorld == null || (cfgActual.hsWorld!=null && cfgActual.hsWorld.Length<ctosactuales)) {
            // Rebuilt when missing or shorter than the circuit count, and sized to hsCtrlr.hsWorld
            // rather than to the circuit count.
            cfgActual.hsWorld = new CfgHS[hsCtrlr.hsWorld.Length];
            for (int i = 0; i < (hsCtrlr.hsWorld.Length); i++) {
                cfgActual.hsWorld[i] = new CfgHS("world", i, hsCtrlr.hsWorld[i].hsregs);
            }
        }





        // AVATARES PERSONALIZADOS
        bool esavok = true;
        // Both avatar panel arrays need 32 entries. If either is short or missing, both are
        // replaced with factory values; otherwise the Vs entries are copied into panel 0 and the
        // Hs entries into panel 1.
        if (cfgActual.pnlAvVs == null || (cfgActual.pnlAvVs != null && cfgActual.pnlAvVs.Length < 32)) {
            esavok = false;
        }
        if (cfgActual.pnlAvHs == null || (cfgActual.pnlAvHs != null && cfgActual.pnlAvHs.Length < 32)) {
            esavok = false;
        }

        if (!esavok) { // creamos array de edicion avatares
            cfgActual.pnlAvVs = new string[32];
            cfgActual.pnlAvHs = new string[32];
            SetFactoryPnlsAvVHs(cfgActual);
        } else {
            for (int i = 0; i < 32; i++) {
                repoAvatars.avPanelsVH[0].arrayStrings[i] = cfgActual.pnlAvVs[i];

                repoAvatars.avPanelsVH[1].arrayStrings[i] = cfgActual.pnlAvHs[i];
            }
        }




        //asignar variables a los ctrlrs
        gamePistasCtrlr.showCluesText = cfgActual.showClluesText;

        // The no-update flags are raised only while the three selectors are refilled and are
        // lowered right after.
        dpFriendsNoUpdate = true;
        dpUsersNoUpdate = true;

        UpdateUsersDropDn();
        UpdateFriendsDropDn();
        UpdateCtosSelector();
        

        dpFriendsNoUpdate = false;
        dpUsersNoUpdate = false;

        userAvatarName.text = (cfgActual.uUser.uName == string.Empty) ? "click to create user" : cfgActual.uUser.uName;
        // An avatar code shorter than 2 characters becomes "00", which selects the default user
        // sprite below.
        if( cfgActual.uUser.sAvatar.Length < 2) {
            cfgActual.uUser.sAvatar = "00";
        }
        userAvatarIcon.sprite = (cfgActual.uUser.sAvatar == "00") ? repoSprites.spUser00 : repoAvatars.GetSpriteAvatarFromS(cfgActual.uUser.sAvatar);
        imAvatarActual.sprite = userAvatarIcon.sprite;





        // The index is looked up again because the world branch above may have changed
        // gameCircuitActual. The dropdown is set with dpCtosNoUpdate raised, and DoChangeUIUserCto
        // is then called directly.
        int ixctonow = FindIxGameCircuitActual();

        dpCtosNoUpdate = true;
        dGameCircuits.value = ixctonow;
        dpCtosNoUpdate = false;
        DoChangeUIUserCto(ixctonow, true);



        // An import refreshes user, date and app time and saves. A config older than version 20
        // gets fresh stats with origen 1 (esImport is false in this branch), recomputes totals and
        // saves. Any other config only refreshes, without saving.
        if (esImport) {
            GstUpdt_user(null);
            GstUpdt_Date(null);
            GstUpdt_TiempoApp(null);

            StoreCfgToDisk(false, false, false, false, false, false);
        } else if (qcfg.idVersion < 20) {
            cfgActual.gst = new Gstats();
            cfgActual.gst.origen = esImport ? 2 : 1;

            GstUpdt_totGames(null);
            GstUpdt_totFriends(null);
            GstUpdt_user(null);
            GstUpdt_Date(null);
            GstUpdt_TiempoApp(null);

            StoreCfgToDisk(false, false, false, false, false, false);
        } else {
            GstUpdt_user(null);
            GstUpdt_Date(null);
            GstUpdt_TiempoApp(null);

        }



        // An import saves a second time. A non-import logs a sign-up event with isnew, plus at
        // most one day bucket and one time bucket.
        if (esImport) { StoreCfgToDisk(false, false, false, false, false, false); } else {
            FirebaseAnalytics.LogEvent(
                FirebaseAnalytics.EventSignUp,
                FirebaseAnalytics.ParameterSignUpMethod, isnew
            );



            // Only the highest matching bucket fires: nDias 60 logs only "DYS50", and tTot 700
            // logs only "T600". Values at or below the lowest threshold log nothing.
            if (cfgActual.gst.nDias > 100) {
                FirebaseAnalytics.LogEvent("DYS100");
            } else if (cfgActual.gst.nDias > 50) {
                FirebaseAnalytics.LogEvent("DYS50");
            } else if (cfgActual.gst.nDias > 10) {
                FirebaseAnalytics.LogEvent("DYS10");
            } else if (cfgActual.gst.nDias > 3) {
                FirebaseAnalytics.LogEvent("DYS3");
            }

            if (cfgActual.gst.tTot > 6000) {
                FirebaseAnalytics.LogEvent("T6000");
            } else if (cfgActual.gst.tTot > 1000) {
                FirebaseAnalytics.LogEvent("T1000");
            } else if (cfgActual.gst.tTot > 600) {
                FirebaseAnalytics.LogEvent("T600");
            } else if (cfgActual.gst.tTot > 120) {
                FirebaseAnalytics.LogEvent("T120");
            } else if (cfgActual.gst.tTot > 20) {
                FirebaseAnalytics.LogEvent("T20");
            }
        }

        // After the config is in place, stats are sent, analytics properties are set, and purchase
        // ownership is queried.
        SendGstats();

        FirebaseProps();

        pnlctrlrAdv.SetIapVars();
        iapctrlr.GetSrvOwns(null, null, 0f, pnlctrlrAdv.imStatusIapConex, -180, false);

    }




    /// <summary>
    /// Editor context-menu entry that replaces the config with factory values, saves it and runs
    /// Start again as a coroutine.
    /// </summary>
    [ContextMenu("RESET CFG")]
    void ResetCfg() {
        RestorCfg(null);
        StoreCfgToDisk(false, false, false, false, false, false);

        StartCoroutine(Start());
    }





    #endregion

    #region RESTORE CONFIG FACTORY

    /// <summary>
    /// Replaces the config with factory values and saves it, without running Start again.
    /// </summary>
    public void RestoreFactoryAll(bool savePrchsrInfo=false) {
        RestorCfg(null);
        StoreCfgToDisk(false, false, false, false, false, false);
    }
    #endregion





}
