/*
 * Handles pointer drags on one symbol row of a results list. If the row's AnotatSymb annotation is
 * not 10, each drag event is forwarded to the scrlResumenFalses scroll. Otherwise the gesture
 * scrolls scrlResumenTrues until it turns mostly horizontal, and then switches to dragging a
 * composed image (rtDragTrues) that follows the pointer. While that drag lasts,
 * answerCtrlr.ixlsSymbDrag holds this row's index. OnBeginDrag must run first because it records
 * the start point that OnDrag measures from. GeneraDragImage builds the dragged image by copying
 * sprites from this row's outlined frames into up to four drag frames laid out like the answer
 * grid.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SymbCtrlr : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

    //-- Components externos
    public PgCtrlrGame2 gameCtrlr;
    public PanelAnswerCtrlr answerCtrlr;
    public int ixLsSymbs;

    public Image imBrdr;
    public Outline[] outlineMarcos;
    public bool dragging;

    public bool allowClick = true;
    private float maxDelta;

    private float lastDeltax;
    private float lastDeltay;
    private float startScrollPosX;
    private float startScrollPosY;
    private float maxScrollY;


    /// <summary>
    /// Sets the outline colour of every frame in outlineMarcos; a null array changes nothing.
    /// </summary>
    public void ResaltaMarcos(Color c) {
        int num = (outlineMarcos != null ? outlineMarcos.Length : 0);
        for (int i = 0; i < num; i++) {
            outlineMarcos[i].effectColor = c;
        }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // An index outside lsSymbs drops the begin event without forwarding it to either scroll.
        if (ixLsSymbs < 0) return;
        if (gameCtrlr == null) return;
        
        int numLooks = (gameCtrlr.lsSymbs != null ? gameCtrlr.lsSymbs.Count : 0);
        if (ixLsSymbs >= numLooks) return;

        AnotatSymb anotatSymb = gameCtrlr.lsSymbs[ixLsSymbs];
        if (anotatSymb.anotacion != 10) {
            gameCtrlr.scrlResumenFalses.OnBeginDrag(eventData);
            return;
        }
        // Each gesture starts as a click candidate with no drag and no movement recorded.
        dragging = false;
        answerCtrlr.ixlsSymbDrag = -1;
        allowClick = true;
        maxDelta = 0f;

        // The start point and maxScrollY are written only here, and only when dragging is allowed;
        // OnDrag measures every delta from them.
        if (gameCtrlr.allowDragSymbsTrues) {
            startScrollPosX = eventData.position.x;
            startScrollPosY = eventData.position.y;
            maxScrollY = 0f;
        }

        gameCtrlr.scrlResumenTrues.OnBeginDrag(eventData);
    }

    /// <summary>
    /// Clears the drag state and hides the drag image, then forwards the end event so the trues
    /// scroll also finishes its own drag.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
        AnotatSymb anotatSymb = gameCtrlr.lsSymbs[ixLsSymbs];
        if (anotatSymb.anotacion != 10) {
            gameCtrlr.scrlResumenFalses.OnEndDrag(eventData);
            return;
        }
        dragging = false;
        answerCtrlr.ixlsSymbDrag = -1;
        maxDelta = 0f;
        allowClick = true;
        gameCtrlr.rtDragTrues.gameObject.SetActive(false);

        gameCtrlr.scrlResumenTrues.OnEndDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData) {
        AnotatSymb anotatSymb = gameCtrlr.lsSymbs[ixLsSymbs];
        if (anotatSymb.anotacion != 10) {
            gameCtrlr.scrlResumenFalses.OnDrag(eventData);
            return;
        }

        // The deltas are absolute distances from the start point. For example, a start at
        // (100,200) and a pointer at (130,205) give deltax 30, deltay 5 and newDelta 30.
        float dx = eventData.position.x;
        float deltax = Mathf.Abs(dx - startScrollPosX);
        float dy = eventData.position.y;
        float deltay = Mathf.Abs(dy - startScrollPosY);
        // maxScrollY keeps the largest vertical distance reached so far in this gesture.
        if(deltay>maxScrollY) maxScrollY = deltay;
        float newDelta = deltax > deltay ? deltax : deltay;
        if (newDelta > maxDelta) {
            maxDelta = newDelta;
        }
        // maxDelta never shrinks during a gesture, so once it passes the threshold no click is
        // accepted until the next begin or end.
        if (maxDelta > gameCtrlr.minDeltaXtoDragTrues) {
            allowClick = false;
        }
        // Drag mode starts once per gesture. Horizontal movement must pass the threshold, the
        // current vertical distance must stay under threshold*minDeltaYtoDragFactor, and the
        // largest vertical distance must stay under threshold*maxDeltaYtoDragFactor. With a
        // threshold of 20 and factors of 1 and 2, deltax 30, deltay 5 and maxScrollY 8 start the
        // drag. An earlier vertical move of 50 blocks the drag for the whole gesture.
        if (answerCtrlr.allowDragProps && gameCtrlr.allowDragSymbsTrues && deltax > gameCtrlr.minDeltaXtoDragTrues && deltay < gameCtrlr.minDeltaXtoDragTrues*gameCtrlr.minDeltaYtoDragFactor 
            && maxScrollY < gameCtrlr.minDeltaXtoDragTrues*gameCtrlr.maxDeltaYtoDragFactor 
            && !dragging) {
            dragging = true;
            answerCtrlr.ixlsSymbDrag = ixLsSymbs;
            GeneraDragImage();
            gameCtrlr.rtDragTrues.gameObject.SetActive(true);
        }
        // While dragging, the scroll gets no drag events, so the list stays still and only the
        // image moves.
        if (dragging) {
            Canvas canvas = gameCtrlr.player.mainCanvasCanvas;
            // On an overlay canvas, screen pixels are world positions. Other modes convert the
            // pointer into the canvas rect through its camera and then back to world space.
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay) {
                gameCtrlr.rtDragTrues.transform.position = Input.mousePosition;

            }
            else {
                var localPointerPosition = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    canvas.transform as RectTransform, Input.mousePosition
                    , canvas.worldCamera
                , out localPointerPosition
                );
                gameCtrlr.rtDragTrues.transform.position = canvas.transform.TransformPoint(localPointerPosition);
            }
        }
        else {
            gameCtrlr.scrlResumenTrues.OnDrag(eventData);
        }
    }

    /// <summary>
    /// Uses the same index guards as OnBeginDrag. It sizes the drag root to the first answer cell
    /// and then fills frames according to ixProp: 0 uses one frame, 1 two frames side by side, 3
    /// two frames stacked, and 4 up to four frames in a 2x2 grid. Any other ixProp only sets the
    /// size and leaves the frames as they were.
    /// </summary>
    private void GeneraDragImage() {
        if (ixLsSymbs < 0) return;
        if (gameCtrlr == null) return;
        
        int numLooks = (gameCtrlr.lsSymbs != null ? gameCtrlr.lsSymbs.Count : 0);
        if (ixLsSymbs >= numLooks) return;

        AnotatSymb anotatSymb = gameCtrlr.lsSymbs[ixLsSymbs];

        //--cutres porque parece que no pilla bien los cambios de size
        float dw = answerCtrlr.imagenesRect[0].rect.width;
        float dh = answerCtrlr.imagenesRect[0].rect.height;

        gameCtrlr.rtDragTrues.sizeDelta = new Vector2(dw, dh);


        if (anotatSymb.ixProp == 0) {
            //copiado directo
            var rtMarco = gameCtrlr.imDragMarcos[0].transform.GetComponent<RectTransform>();
            rtMarco.sizeDelta = answerCtrlr.imagenesRect[0].sizeDelta;
            rtMarco.anchoredPosition = new Vector2(0f, 0f);
            // The symbol sprite and colour come from the first child Image under each outline
            // frame.
            var import = outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();
            gameCtrlr.imDragSymbs[0].sprite = import.sprite;
            gameCtrlr.imDragSymbs[0].color = import.color;
            // Frames past the used ones are hidden. Each used frame and its symbol get alpha
            // dragStartAlpha while keeping their RGB.
            for (int i = 0; i < 4; i++) {
                if (i == 0) {
                    gameCtrlr.imDragMarcos[i].gameObject.SetActive(true);
                    Color c1 = gameCtrlr.imDragMarcos[i].color;
                    c1.a = gameCtrlr.dragStartAlpha;
                    gameCtrlr.imDragMarcos[i].color = c1;
                    c1 = gameCtrlr.imDragSymbs[i].color;
                    c1.a = gameCtrlr.dragStartAlpha;
                    gameCtrlr.imDragSymbs[i].color = c1;
                }
                else {
                    gameCtrlr.imDragMarcos[i].gameObject.SetActive(false);
                }
            }
        }
        if (anotatSymb.ixProp == 1) {
            //x proportional to relative props
            var rtMarco = gameCtrlr.imDragMarcos[0].transform.GetComponent<RectTransform>();
            rtMarco.sizeDelta = answerCtrlr.imagenesRect[0].sizeDelta;
            rtMarco.anchoredPosition = new Vector2(0f, 0f);
            var import = outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();
            gameCtrlr.imDragSymbs[0].sprite = import.sprite;
            gameCtrlr.imDragSymbs[0].color = import.color;
            rtMarco = gameCtrlr.imDragMarcos[1].transform.GetComponent<RectTransform>();
            rtMarco.sizeDelta = answerCtrlr.imagenesRect[0].sizeDelta;
            int sep = 1;
            // dx is the horizontal spacing between answer cells 0 and 1, so the second frame sits
            // one column to the right.
            float dx = answerCtrlr.imagenesRect[sep].anchoredPosition.x - answerCtrlr.imagenesRect[0].anchoredPosition.x; ;
            rtMarco.anchoredPosition = new Vector2(dx, 0f);
            import = outlineMarcos[1].transform.GetChild(0).GetComponent<Image>();
            gameCtrlr.imDragSymbs[1].sprite = import.sprite;
            gameCtrlr.imDragSymbs[1].color = import.color;
            for (int i = 0; i < 4; i++) {
                if (i <= 1) {
                    gameCtrlr.imDragMarcos[i].gameObject.SetActive(true);
                    Color c1 = gameCtrlr.imDragMarcos[i].color;
                    c1.a = gameCtrlr.dragStartAlpha;
                    gameCtrlr.imDragMarcos[i].color = c1;
                    c1 = gameCtrlr.imDragSymbs[i].color;
                    c1.a = gameCtrlr.dragStartAlpha;
                    gameCtrlr.imDragSymbs[i].color = c1;
                }
                else {
                    gameCtrlr.imDragMarcos[i].gameObject.SetActive(false);
                }
            }
        }
        if (anotatSymb.ixProp == 3) {
            //y proportional to relative props
            var rtMarco = gameCtrlr.imDragMarcos[0].transform.GetComponent<RectTransform>();
            rtMarco.sizeDelta = answerCtrlr.imagenesRect[0].sizeDelta;
            rtMarco.anchoredPosition = new Vector2(0f, 0f);
            var import = outlineMarcos[0].transform.GetChild(0).GetComponent<Image>();
            gameCtrlr.imDragSymbs[0].sprite = import.sprite;
            gameCtrlr.imDragSymbs[0].color = import.color;
            rtMarco = gameCtrlr.imDragMarcos[1].transform.GetComponent<RectTransform>();
            rtMarco.sizeDelta = answerCtrlr.imagenesRect[0].sizeDelta;
            // In a row-major grid, index colsAnswrs is the first cell of the second row. With
            // colsAnswrs 2, cell 2 lies under cell 0, so dy is the row spacing.
            int sep = answerCtrlr.colsAnswrs;
            float dy = answerCtrlr.imagenesRect[sep].anchoredPosition.y - answerCtrlr.imagenesRect[0].anchoredPosition.y;
            rtMarco.anchoredPosition = new Vector2(0f, dy);
            import = outlineMarcos[1].transform.GetChild(0).GetComponent<Image>();
            gameCtrlr.imDragSymbs[1].sprite = import.sprite;
            gameCtrlr.imDragSymbs[1].color = import.color;
            for (int i = 0; i < 4; i++) {
                if (i <= 1) {
                    gameCtrlr.imDragMarcos[i].gameObject.SetActive(true);
                    Color c1 = gameCtrlr.imDragMarcos[i].color;
                    c1.a = gameCtrlr.dragStartAlpha;
                    gameCtrlr.imDragMarcos[i].color = c1;
                    c1 = gameCtrlr.imDragSymbs[i].color;
                    c1.a = gameCtrlr.dragStartAlpha;
                    gameCtrlr.imDragSymbs[i].color = c1;
                }
                else {
                    gameCtrlr.imDragMarcos[i].gameObject.SetActive(false);
                }
            }
        }
        else if (anotatSymb.ixProp == 4) {
            // A sim counts as used when either idValorPpal or idValorSec is 0 or more; unused sims
            // get no frame.
            bool[] usaSim = new bool[4];
            for (int i = 0; i < 4; i++) {
                InfSim sim = anotatSymb.isims[i];
                usaSim[i] = (sim.idValorPpal >= 0 || sim.idValorSec >= 0) ? true : false;
            }
            Vector2 sizeMarco = answerCtrlr.imagenesRect[0].sizeDelta;
            float dx = answerCtrlr.imagenesRect[1].anchoredPosition.x - answerCtrlr.imagenesRect[0].anchoredPosition.x;
            int sep = answerCtrlr.colsAnswrs;
            float dy = answerCtrlr.imagenesRect[sep].anchoredPosition.y - answerCtrlr.imagenesRect[0].anchoredPosition.y;
            
            for (int i = 0; i < 4; i++) {
                if (!usaSim[i]) {
                    gameCtrlr.imDragMarcos[i].gameObject.SetActive(false);
                    continue;
                }
                var rtMarco = gameCtrlr.imDragMarcos[i].transform.GetComponent<RectTransform>();
                rtMarco.sizeDelta = sizeMarco;
                // The index maps onto the 2x2 grid: 0 to (0,0), 1 to (dx,0), 2 to (0,dy) and 3 to
                // (dx,dy).
                float ddx = (i == 0 || i == 2) ? 0f : dx;
                float ddy = (i == 0 || i == 1) ? 0f : dy;
                rtMarco.anchoredPosition = new Vector2(ddx, ddy);

                Image import = outlineMarcos[i].transform.GetChild(0).GetComponent<Image>();
                gameCtrlr.imDragSymbs[i].sprite = import.sprite;
                gameCtrlr.imDragSymbs[i].color = import.color;

                Color c1 = gameCtrlr.imDragMarcos[i].color;
                c1.a = gameCtrlr.dragStartAlpha;
                gameCtrlr.imDragMarcos[i].color = c1;
                c1 = gameCtrlr.imDragSymbs[i].color;
                c1.a = gameCtrlr.dragStartAlpha;
                gameCtrlr.imDragSymbs[i].color = c1;

                // The frame is shown only after its sprite, position and alpha are set.
                gameCtrlr.imDragMarcos[i].gameObject.SetActive(true);

            }
        }
    }


}
