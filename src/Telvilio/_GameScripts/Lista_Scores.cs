/*
 * Builds a scrollable score table from the entries in player.cfgActual.wfctos. InicLista first
 * removes the rows cloned on an earlier run. It then has GetUserCtosDataList rebuild listCtos
 * using the current sortBy, filterBy and filterValue. Next it sizes the columns of the template
 * row rowRt, fills that template with the first entry, and clones it once for each further entry.
 * UpdateElement reads listCtos, so the list must be rebuilt before any row is filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Lista_Scores : MonoBehaviour {

    public naveCtrlr player;
    public RepoSprite repoSprites;

    [Space (10)]
    public RectTransform rtListaContent;
    public ScrollRect    srListaContent;
    public RectTransform rowRt;
    public TemplateListCfgs rowTemplate;
    public RectTransform rtSortName;
    public RectTransform rtSortFriends;
    public Image icoSortName;
    public Image icoSortFriends;
    /// <summary>
    /// Zero keeps the order of wfctos; any value other than 0 or 1 sorts by the friends-first key.
    /// </summary>
    public int sortBy   = 0; // 1 nombre, 2 amigos
    /// <summary>
    /// Any value other than 1 or 2 shows every entry; a match needs exact, case-sensitive equality
    /// with filterValue.
    /// </summary>
    public int filterBy = 0; // 1 amigos, 2 nombre

    private List<CfgUsersCtos> listCtos;

    public int   imgsSpaceVert  = 14;
    public int   MarginTop      = -14;
    public float wPSepH         = 10f;
    /// <summary>
    /// These four fractions share the row width left after five wPSepH gaps; with the defaults they
    /// sum to 1.
    /// </summary>
    public float wPUser         = 0.35f;
    public float wPFriens       = 0.35f;
    public float wPuntos        = 0.20f;
    public float wPGrado        = 0.10f;
    public string filterValue   = string.Empty;

    [ContextMenu("Inic Lista")]
    public void InicLista () {

        // Every child except the template row is removed; Destroy is deferred to the end of the
        // frame, so childCount and the child indices stay fixed while this loop runs.
        Transform tparent = rtListaContent.transform;
        bool bcdes = false;
        for (int i = 0; i < tparent.childCount; i++) {
            if (!tparent.GetChild(i).Equals(rowRt.transform)) {
                if (bcdes) {
                    DestroyImmediate (tparent.GetChild(i).gameObject);
                } else {
                    Destroy (tparent.GetChild(i).gameObject);
                }
                
            }
        }

        GetUserCtosDataList ();

        int count = listCtos.Count;
        // With no entries the template is hidden, and the column layout, sort icons and scroll
        // position are left unchanged.
        if (count == 0) {
            rowRt.gameObject.SetActive(false);
            return;
        }
        rowRt.gameObject.SetActive(true);

        float startX        = rowRt.anchoredPosition.x;
        float altImagen     = rowRt.sizeDelta.y;
        float rowWidth      = rowRt.rect.width;

        // Example with rowWidth 400 and wPSepH 10: anchoPet is 350, user starts at 10 with width
        // 122.5, friends at 142.5 with width 122.5, points at 275 with width 70, and grade, 35
        // before the cap, ends 32 wide at 358, aligned to the right edge.
        float anchoPet  = rowWidth - (5 * wPSepH);
        float startPet  = wPSepH;
        float wPetUser  = anchoPet * wPUser;
        float startPetF = startPet + wPetUser + wPSepH;
        float wPetF     = anchoPet * wPFriens;
        float startPetp = startPetF + wPetF + wPSepH;
        float wPetp     = anchoPet * wPuntos;
        float wPetg     = anchoPet * wPGrado;
        if (wPetg > 32) {
            wPetg = 32;
        }
        float startPetg  = rowWidth - wPSepH - wPetg;

        rowRt.anchoredPosition  = new Vector2 (startX, MarginTop - 0 * (altImagen + imgsSpaceVert));

        rowTemplate.rtUser.anchoredPosition = new Vector2(startPet, rowTemplate.rtUser.anchoredPosition.y);
        rowTemplate.rtUser.sizeDelta = new Vector2(wPetUser, rowTemplate.rtUser.sizeDelta.y);

        rowTemplate.rtFriends.anchoredPosition = new Vector2(startPetF, rowTemplate.rtFriends.anchoredPosition.y);
        rowTemplate.rtFriends.sizeDelta = new Vector2(wPetF, rowTemplate.rtFriends.sizeDelta.y);

        rowTemplate.rtPuntos.anchoredPosition = new Vector2(startPetp, rowTemplate.rtPuntos.anchoredPosition.y);
        rowTemplate.rtPuntos.sizeDelta = new Vector2(wPetp, rowTemplate.rtPuntos.sizeDelta.y);

        rowTemplate.rtGrado.anchoredPosition = new Vector2(startPetg, rowTemplate.rtGrado.anchoredPosition.y);
        rowTemplate.rtGrado.sizeDelta = new Vector2(wPetg, rowTemplate.rtGrado.sizeDelta.y);

        // The template is laid out before cloning, so every clone inherits its column sizes and
        // positions.
        UpdateElement (rowTemplate, 0);

        rtSortName.anchoredPosition = new Vector2(startPet, rtSortName.anchoredPosition.y);
        rtSortName.sizeDelta = new Vector2(wPetUser, rtSortName.sizeDelta.y);

        rtSortFriends.anchoredPosition = new Vector2(startPetF, rtSortFriends.anchoredPosition.y);
        rtSortFriends.sizeDelta = new Vector2(wPetF, rtSortFriends.sizeDelta.y);

        // At most one header icon shows, and none when sortBy is 0 or any value other than 1 and
        // 2.
        icoSortName.enabled = icoSortFriends.enabled = false;
        if (sortBy == 1) {
            icoSortName.enabled = true;
        }
        if (sortBy == 2) {
            icoSortFriends.enabled = true;
        }

        for (int elem = 1; elem < count; elem++) {
            RectTransform rt = (RectTransform) Instantiate(rowRt.transform);

            // Passing false keeps the clone's local layout values instead of preserving its world
            // position.
            rt.transform.SetParent(tparent, false);

            rt.transform.localPosition = Vector3.zero;
            rt.transform.localEulerAngles = Vector3.zero;

            // Each row is one row height plus imgsSpaceVert below the previous one; with height
            // 40, row 2 lands at -14 - 2 * 54 = -122.
            rt.anchoredPosition = new Vector2 (startX, MarginTop - elem * (altImagen + imgsSpaceVert));

            UpdateElement (rt.GetComponent<TemplateListCfgs>(), elem);

        }

        // A value of 1 scrolls the view back to the top.
        srListaContent.verticalNormalizedPosition = 1;

    }

    /// <summary>
    /// Filtering runs after sorting, so entries that pass the filter are added in sorted order.
    /// </summary>
    private void GetUserCtosDataList () {
        int len = player.cfgActual.wfctos.Length;
        listCtos = new List<CfgUsersCtos> ();
        if (sortBy == 0) {
            for (int n = 0; n < len; n++) {
                if (filterBy == 1) {
                    if (filterValue == player.cfgActual.wfctos [n].uFriends) {
                        listCtos.Add (new CfgUsersCtos (player.cfgActual.wfctos [n].uName, player.cfgActual.wfctos [n].uFriends, player.cfgActual.wfctos [n].uCtos));
                    }
                } else if (filterBy == 2) {
                    if (filterValue == player.cfgActual.wfctos [n].uName) {
                        listCtos.Add (new CfgUsersCtos (player.cfgActual.wfctos [n].uName, player.cfgActual.wfctos [n].uFriends, player.cfgActual.wfctos [n].uCtos));
                    }
                } else {
                    listCtos.Add (new CfgUsersCtos (player.cfgActual.wfctos [n].uName, player.cfgActual.wfctos [n].uFriends, player.cfgActual.wfctos [n].uCtos));
                }
            }
        } else {
            List<SortString> cl = new List<SortString>();
            for (int n = 0; n < len; n++) {
                // Both strings are joined with no separator, so name "Ana" with friends "Bo" gives
                // "AnaBo" for sortBy 1 and "BoAna" otherwise; sIx keeps the original index for the
                // lookup after sorting.
                string valClave = sortBy == 1 ? player.cfgActual.wfctos [n].uName + player.cfgActual.wfctos [n].uFriends : player.cfgActual.wfctos [n].uFriends + player.cfgActual.wfctos [n].uName;
                cl.Add (new SortString (valClave, n));
            }
            // The order comes from SortString's own comparison.
            cl.Sort ();
            for (int n = 0; n < len; n++) {
                int iel = cl[n].sIx;
                if (filterBy == 1) {
                    if (filterValue == player.cfgActual.wfctos [iel].uFriends) {
                        listCtos.Add (new CfgUsersCtos (player.cfgActual.wfctos [iel].uName, player.cfgActual.wfctos [iel].uFriends, player.cfgActual.wfctos [iel].uCtos));
                    }
                } else if (filterBy == 2) {
                    if (filterValue == player.cfgActual.wfctos [iel].uName) {
                        listCtos.Add (new CfgUsersCtos (player.cfgActual.wfctos [iel].uName, player.cfgActual.wfctos [iel].uFriends, player.cfgActual.wfctos [iel].uCtos));
                    }
                } else {
                    listCtos.Add (new CfgUsersCtos (player.cfgActual.wfctos [iel].uName, player.cfgActual.wfctos [iel].uFriends, player.cfgActual.wfctos [iel].uCtos));
                }
            }
        }
    }

    private void UpdateElement (TemplateListCfgs tcfg, int ix) {
        tcfg.txUser.text    = listCtos[ix].uName;
        tcfg.txFriends.text = listCtos[ix].uFriends;

        // Points are the sum of gradPuntos over all entries; an empty array gives 0 and no badge.
        usrCtoReg [] ctos = listCtos[ix].uCtos;
        int ctoGradPuntos = 0;
        for (int i = 0; i < ctos.Length; i++) {
            ctoGradPuntos += ctos[i].gradPuntos;
        }

        tcfg.txPuntos.text = ctoGradPuntos.ToString();

        // The scan runs from the end, so the last entry with status 2 picks the badge: its cto
        // selects the badge set and its grad the sprite within it.
        int ctoGrad = -1;
        int ctoGNumber = -1;
        for (int i = ctos.Length - 1; i >= 0; i--) {
            if (ctos[i].status == 2) {
                ctoGrad = ctos[i].cto;
                ctoGNumber = ctos[i].grad;
                break;
            }
        }

        // With no such entry both values stay -1 and spriteSinGrado is shown.
        tcfg.imGrado.sprite = ((ctoGrad >= 0) && (ctoGNumber >= 0)) ? repoSprites.spritesBadges[ctoGrad].arraySprites[ctoGNumber] : repoSprites.spriteSinGrado;
    }


    /// <summary>
    /// Filter settings are kept; only the sort key changes before the full rebuild.
    /// </summary>
    public void SortByName () {
        sortBy = 1;
        InicLista ();
    }

    public void SortByFriends () {
        sortBy = 2;
        InicLista ();
    }

}
