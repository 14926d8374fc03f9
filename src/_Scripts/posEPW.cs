/*
 * Saves and restores a UI element's RectTransform layout for each numbered scenario and each of
 * three screen modes, "ver", "hor" and "exp". SetScreenPos asks ModoSet for a mode and copies the
 * current anchored position, size, scale and active state into that mode's slots of the chosen
 * PosesEPW entry. RecalcScreenPos asks ModoGet for a mode and writes the stored values back, but
 * only the parts whose per-mode flags are on. Both methods share the escenarios array, which must
 * hold an entry at the requested index before either does any work; the context menu items call
 * them for the escenario field or for indices 0 to 4.
 */
using UnityEngine;

public class posEPW : Ipos
{
    /// <summary>
    /// Supplies device orientation and panel state to ModoGet and ModoSet, which use it without a
    /// null check.
    /// </summary>
    public naveCtrlr player;
    public RectTransform rt;
    /// <summary>
    /// When false, neither mode method can return "exp".
    /// </summary>
    public bool allowHorExp;
    public IpanelCtrlr panlCtrlr;
    /// <summary>
    /// Only ModoGet reads this frame: if it is taller than wide, an "exp" result is lowered to
    /// "hor".
    /// </summary>
    public RectTransform rtMarcoVH;
    /// <summary>
    /// Scenario index used by the two "esc editor" context menu items.
    /// </summary>
    public int escenario;
    public PosesEPW[] escenarios;

    [Space(20)]
    public bool VposX = true;
    public bool VposY = true;
    [Space(10)]
    public bool HposX = true;
    public bool HposY = true;

    [Space(20)]
    public bool Vwidth = true;
    public bool Vheight = true;
    [Space(10)]
    public bool Hwidth = true;
    public bool Hheight = true;

    [Space(10)]
    public bool Hactivo = true;
    public bool Vactivo = true;

    [Space(10)]
    public bool HscaleX;
    public bool HscaleY;

    [Space(10)]
    public bool VscaleX;
    public bool VscaleY;

    override public void RecalcScreenPos(int qEscenerio)
    {
        // An out-of-range index returns without logging.
        if (qEscenerio < 0 || qEscenerio >= escenarios.Length)
        {
            return;
        }

        PosesEPW ese = escenarios[qEscenerio];

        if (ese == null)
        {
            Debug.Log("posEPW  >> RecalcScreenPos >> " + name + "  >> escenario nulo");
            return;
        }

        // The RectTransform is fetched lazily; unlike SetScreenPos, there is no second null check
        // here.
        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
        }

        string orMode = ModoGet();

        // >>>>>>>>>>>>>>> VERTICAL
        if (orMode == "ver")
        {
            // Each axis takes the stored value when its flag is on and otherwise keeps its current
            // value. Example: VposX true, VposY false, stored (120, 40), current (0, -30) gives
            // (120, -30).
            if (VposX || VposY)
                rt.anchoredPosition = new Vector2
                    (VposX ? ese.VposX : rt.anchoredPosition.x,
                     VposY ? ese.VposY : rt.anchoredPosition.y);

            if (Vwidth || Vheight)
                rt.sizeDelta = new Vector2
                    (Vwidth ? ese.Vwidth : rt.sizeDelta.x,
                     Vheight ? ese.Vheight : rt.sizeDelta.y);

            // Only X and Y scale are stored, so Z is always reset to 1 when either scale flag is
            // on.
            if (VscaleX || VscaleY)
                rt.localScale = new Vector3
                    (VscaleX ? ese.VScaleX : rt.localScale.x,
                     VscaleY ? ese.VScaleY : rt.localScale.y, 1);

            // Activation comes last, so a deactivated object still receives its position, size and
            // scale.
            if (Vactivo)
                rt.gameObject.SetActive(ese.Vactivo);

        }

        // >>>>>>>>>>>>>>> HORIZONTAL
        if (orMode == "hor")
        {
            if (HposX || HposY)
                rt.anchoredPosition = new Vector2
                    (HposX ? ese.HposX : rt.anchoredPosition.x,
                     HposY ? ese.HposY : rt.anchoredPosition.y);

            if (Hwidth || Hheight)
                rt.sizeDelta = new Vector2
                    (Hwidth ? ese.Hwidth : rt.sizeDelta.x,
                     Hheight ? ese.Hheight : rt.sizeDelta.y);

            if (HscaleX || HscaleY)
                rt.localScale = new Vector3
                    (HscaleX ? ese.HScaleX : rt.localScale.x,
                     HscaleY ? ese.HScaleY : rt.localScale.y, 1);

            if (Hactivo)
                rt.gameObject.SetActive(ese.Hactivo);
        }

        // >>>>>>>>>>>>>>> HOR EXPANDIDO
        if (orMode == "exp")
        {
            // Expanded mode is gated by the H flags but reads the separate E values.
            if (HposX || HposY)
                rt.anchoredPosition = new Vector2
                    (HposX ? ese.EposX : rt.anchoredPosition.x,
                     HposY ? ese.EposY : rt.anchoredPosition.y);

            if (Hwidth || Hheight)
                rt.sizeDelta = new Vector2
                    (Hwidth ? ese.Ewidth : rt.sizeDelta.x,
                     Hheight ? ese.Eheight : rt.sizeDelta.y);

            if (HscaleX || HscaleY)
                rt.localScale = new Vector3
                    (HscaleX ? ese.EScaleX : rt.localScale.x,
                     HscaleY ? ese.EScaleY : rt.localScale.y, 1);

            if (Hactivo)
                rt.gameObject.SetActive(ese.Eactivo);
        }
    }

    override public void SetScreenPos(int qEscenerio)
    {
        if (qEscenerio < 0 || qEscenerio >= escenarios.Length)
        {
            return;
        }
        PosesEPW ese = escenarios[qEscenerio];

        if (ese == null)
        {
            Debug.Log("posEPW  >> SetScreenPos >> " + name + "  >> escenario nulo");
            return;
        }

        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
        }

        if (rt == null)
        {
            Debug.Log("posEPW  >> SetScreenPos >> " + name + "  >> RectTransform nulo");
            return;
        }


        // ModoSet skips ModoGet's frame-shape check, so in some states a save and a restore
        // address different slots.
        string orMode = ModoSet();


        // >>>>>>>>>>>>>>> VERTICAL
        if (orMode == "ver")
        {
            Debug.Log(name + "  >> posEPW  >>  SetScreenPos  >> vertical  >>  esc: " + qEscenerio);

            // All seven values are recorded whatever the flags say, so a later change of flags can
            // restore them.
            ese.VposX = rt.anchoredPosition.x;
            ese.VposY = rt.anchoredPosition.y;
            ese.Vwidth = rt.sizeDelta.x;
            ese.Vheight = rt.sizeDelta.y;
            ese.Vactivo = rt.gameObject.activeSelf;
            ese.VScaleX = rt.localScale.x;
            ese.VScaleY = rt.localScale.y;
        }


        // >>>>>>>>>>>>>>> HORIZONTAL
        if (orMode == "hor")
        {
            Debug.Log(name + "  >>  posEPW  >>  SetScreenPos  >> horizontal  >>  esc:  " + qEscenerio);
            ese.HposX = rt.anchoredPosition.x;
            ese.HposY = rt.anchoredPosition.y;
            ese.Hwidth = rt.sizeDelta.x;
            ese.Hheight = rt.sizeDelta.y;
            ese.Hactivo = rt.gameObject.activeSelf;
            ese.HScaleX = rt.localScale.x;
            ese.HScaleY = rt.localScale.y;
        }


        // >>>>>>>>>>>>>>> HOR EXPANDIDO
        if (orMode == "exp")
        {
            Debug.Log(name + "  >>  posEPW  >>  SetScreenPos  >> horizontal EXP  >>  esc:  " + qEscenerio);
            ese.EposX = rt.anchoredPosition.x;
            ese.EposY = rt.anchoredPosition.y;
            ese.Ewidth = rt.sizeDelta.x;
            ese.Eheight = rt.sizeDelta.y;
            ese.Eactivo = rt.gameObject.activeSelf;
            ese.EScaleX = rt.localScale.x;
            ese.EScaleY = rt.localScale.y;
        }

    }

    string ModoGet()
    {
        // Starts as "ver" and keeps it whenever the player reports a vertical orientation.
        string orMode = "ver";
        // Orientacion del dispositivo HORIZONTAL
        if (!player.isVertical)
        {
            bool panelActivo = player.IsPlayerActivo();
            if (panelActivo)
            {
                if (player.IsPanelActivoHorExp())
                {
                    orMode = allowHorExp ? "exp" : "hor";
                }
                else
                {
                    orMode = "hor";
                }

                // Example: landscape, player active, panel expanded, allowHorExp true, rtMarcoVH
                // 300 wide by 500 tall: the mode first becomes "exp", then falls back to "hor".
                if (orMode == "exp")
                {
                    if (rtMarcoVH != null)
                    {
                        if (rtMarcoVH.rect.height > rtMarcoVH.rect.width)
                        {
                            orMode = "hor";
                        }
                    }
                }
            }
            else
            {
                // With the player inactive, the panel controller decides, but only when expansion
                // is allowed and a controller is assigned; otherwise the mode is "hor".
                if (allowHorExp && panlCtrlr != null)
                {
                    if (panlCtrlr.GetPanelHorModoExp())
                    {
                        // allowHorExp is already true on this path, so the result is always "exp".
                        orMode = allowHorExp ? "exp" : "hor";
                    }
                    else
                    {
                        orMode = "hor";
                    }
                }
                else
                {
                    orMode = "hor";
                }
            }
        }

        return orMode;
    }
    /// <summary>
    /// Mirrors ModoGet without the rtMarcoVH check. As a result, saving while expanded with a tall
    /// frame writes the E slots, while restoring in the same state reads the H slots.
    /// </summary>
    string ModoSet()
    {
        string orMode = "ver";
        // Orientacion del dispositivo HORIZONTAL
        if (!player.isVertical)
        {
            bool panelActivo = player.IsPlayerActivo();
            if (panelActivo)
            {
                if (player.IsPanelActivoHorExp())
                {
                    orMode = allowHorExp ? "exp" : "hor";
                }
                else
                {
                    orMode = "hor";
                }
            }
            else
            {
                if (allowHorExp && panlCtrlr != null)
                {
                    if (panlCtrlr.GetPanelHorModoExp())
                    {
                        // allowHorExp is true on this path, so the result is always "exp" and the
                        // "ver" branch is never chosen.
                        orMode = allowHorExp ? "exp" : "ver";
                    }
                    else
                    {
                        orMode = "hor";
                    }
                }
                else
                {
                    orMode = "hor";
                }
            }
        }

        return orMode;
    }
    override public void SetNumEscenarios(int qEscenerios)
    {
        // Replaces the whole array, so every pose saved earlier is discarded. An entry that is
        // null is logged and skipped by both methods.
        escenarios = new PosesEPW[qEscenerios];
    }
    // Editor

    [ContextMenu("Save Screen Poses esc editor")]
    public void SetEditorScreenPos()
    {
        // Saves the current layout into the scenario selected by the escenario field.
        SetScreenPos(escenario);
    }

    [ContextMenu("Save Screen Poses esc 0")]
    public void SetEditorScreenPos0()
    {
        // Fixed-index save items; an index beyond the array length is ignored by SetScreenPos.
        SetScreenPos(0);
    }
    [ContextMenu("Save Screen Poses esc 1")]
    public void SetEditorScreenPos1()
    {
        SetScreenPos(1);
    }
    [ContextMenu("Save Screen Poses esc 2")]
    public void SetEditorScreenPos2()
    {
        SetScreenPos(2);
    }
    [ContextMenu("Save Screen Poses esc 3")]
    public void SetEditorScreenPos3()
    {
        SetScreenPos(3);
    }
    [ContextMenu("Save Screen Poses esc 4")]
    public void SetEditorScreenPos4()
    {
        SetScreenPos(4);
    }

    [ContextMenu("Get Screen Poses esc editor")]
    public void RecalcEditorScreenPos()
    {
        // Restores the scenario selected by the escenario field using the current mode.
        RecalcScreenPos(escenario);
    }

    [ContextMenu("Get Screen Poses esc 0")]
    public void RecalcEditorScreenPos0()
    {
        // Fixed-index restore items; each goes through ModoGet, so the restored slot depends on
        // the live orientation and panel state.
        RecalcScreenPos(0);
    }
    [ContextMenu("Get Screen Poses esc 1")]
    public void RecalcEditorScreenPos1()
    {
        RecalcScreenPos(1);
    }
    [ContextMenu("Get Screen Poses esc 2")]
    public void RecalcEditorScreenPos2()
    {
        RecalcScreenPos(2);
    }
    [ContextMenu("Get Screen Poses esc 3")]
    public void RecalcEditorScreenPos3()
    {
        RecalcScreenPos(3);
    }
    [ContextMenu("Get Screen Poses esc 4")]
    public void RecalcEditorScreenPos4()
    {
        RecalcScreenPos(4);
    }
}
