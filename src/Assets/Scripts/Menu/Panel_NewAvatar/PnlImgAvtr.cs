/*
 * Handles one image slot of the avatar panel: clicks, drops and hovers go to pnlAvatar with this
 * slot's index, and the border swaps to a highlight sprite and colour. Each highlight first saves
 * the current border in lastSp and lastBrdrColor, which exit or DesSelect then restore.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PnlImgAvtr : MonoBehaviour, IDropHandler, IPointerEnterHandler,
	 IPointerExitHandler
{
	public Panel_NewAvatar pnlAvatar;
	public Image imBorder, imSiluetaAvtr;
	[Space(10)]
	public int index;
	Color lastBrdrColor;
	Sprite lastSp;
	public void OnClick (){
			pnlAvatar.btImgCompClick (index);
			pnlAvatar.ExternalImagSel (index);
	}
	/// <summary>
	/// Drops count only while AvtarDragHandler.dragging is set.
	/// </summary>
	public void OnDrop (PointerEventData eventData){
		if (AvtarDragHandler.dragging) {
			pnlAvatar.PnlDrop (index);
		}
	}
	#region IPointerEnterHandler implementation
	public void OnPointerEnter (PointerEventData eventData)
	{
		
		if (AvtarDragHandler.dragging) {
			if (pnlAvatar.PnlDragEnterAllowed (index)) {
				lastSp = imBorder.sprite;
				lastBrdrColor = imBorder.color;
				imBorder.sprite = pnlAvatar.marcoImgOver;
				imBorder.color = pnlAvatar.colMarcoDragOk;
			} else {
				// A refused drag target only recolours the border and keeps its sprite.
				lastSp = imBorder.sprite;
				lastBrdrColor = imBorder.color;
				imBorder.color = pnlAvatar.colMarcoDragNo;
			}
		} else  if (pnlAvatar.showPointerOver){
			lastSp = imBorder.sprite;
			lastBrdrColor = imBorder.color;
			imBorder.sprite = pnlAvatar.marcoImgOver;
			imBorder.color = pnlAvatar.colMarcoOver;
		}
	}
	#endregion

	#region IPointerExitHandler implementation
	public void OnPointerExit (PointerEventData eventData)
	{
		// Uses the same conditions as enter, so a plain hover with showPointerOver off leaves the
		// border untouched.
		if (AvtarDragHandler.dragging || pnlAvatar.showPointerOver) {
			imBorder.color = lastBrdrColor;
			imBorder.sprite = lastSp;
		}
	}
	#endregion
	/// <summary>
	/// Sets only the colour restored later, so the new colour appears when the current highlight
	/// ends.
	/// </summary>
	public void SetColorBackGr (Color c){
		lastBrdrColor = c;
		lastSp = imBorder.sprite;
	}

	public void Select(){
		lastSp = imBorder.sprite;
		lastBrdrColor = imBorder.color;
		imBorder.sprite = pnlAvatar.marcoImgOver;
		imBorder.color = pnlAvatar.colMarcoOver;
	}
	public void DesSelect(){
		imBorder.color = lastBrdrColor;
		imBorder.sprite = lastSp;	
	}
}
