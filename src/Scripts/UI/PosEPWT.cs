/*
 * Saves and restores a UI element's layout for each of several numbered scenarios, with separate
 * vertical and horizontal values chosen by player.isVertical. SetScreenPos copies the
 * RectTransform's anchored position, size, scale, active state and the Text's maximum font size
 * into the PosesEPW entry at the given index. RecalcScreenPos writes those stored values back, but
 * only the parts whose toggles below are set. The escenarios array must be sized and its entries
 * assigned before either call. The context-menu methods run both calls from the editor.
 */
using UnityEngine.UI;
using UnityEngine;

public class PosEPWT : Ipos
{
	public naveCtrlr player;
	public RectTransform rt;
	public Text tx;


	/// <summary>
	/// For vertical orientation, these choose which axes RecalcScreenPos overwrites; an axis left
	/// false keeps its current value.
	/// </summary>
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
	public bool allowHorExp = false;
	public IpanelCtrlr panlCtrlr;


	[Space(10)]
	public bool HscaleX = false;
	public bool HscaleY = false;

	[Space(10)]
	public bool VscaleX = false;
	public bool VscaleY = false;

	[Space(10)]
	public bool txMaxFont = false;

	/// <summary>
	/// When true, recall sets the object's active state from the stored flag; when false, the
	/// active state is left alone.
	/// </summary>
	[Space(10)]
	public bool Hactivo = true;
	public bool Vactivo = true;

	/// <summary>
	/// Index used by the "esc editor" context-menu items.
	/// </summary>
	public int escenario;
	public PosesEPW[] escenarios;



	public override void RecalcScreenPos(int qEscenerio)
	{
		// An out-of-range index returns silently, so nothing changes.
		if( qEscenerio<0 || qEscenerio>= escenarios.Length )
			return;

		PosesEPW PosParam = escenarios[ qEscenerio ];
		if(PosParam==null)
		{
			Debug.Log("posEPW  >> RecalcScreenPos >> "+this.name+"  >> escenario nulo");
			return;
		}


		if(rt==null)
		  rt = GetComponent<RectTransform>();

		if(tx==null)
			tx = GetComponent<Text>();

		// The orientation comes from the player each call, so player must be assigned.
		string cual = "ver";
		if( !player.isVertical )
			cual = "hor";


		if(cual == "ver" )
		{
			if ( VposX || VposY )
				rt.anchoredPosition = new Vector2( VposX?PosParam.VposX:rt.anchoredPosition.x, VposY?PosParam.VposY:rt.anchoredPosition.y );

			if ( Vwidth || Vheight )
				rt.sizeDelta = new Vector2( Vwidth?PosParam.Vwidth:rt.sizeDelta.x, Vheight?PosParam.Vheight:rt.sizeDelta.y );
			
			if ( VscaleX || VscaleY )
				rt.localScale = new Vector3( VscaleX? PosParam.VScaleX : rt.localScale.x ,VscaleY? PosParam.VScaleY : rt.localScale.y, 1f );

			if ( txMaxFont && tx!=null )
				tx.resizeTextMaxSize = PosParam.VmaxFont;

			// This can deactivate the object that holds this component.
			if(Vactivo)
				rt.gameObject.SetActive(PosParam.Vactivo);

		}
		else if(cual == "hor" )
		{
			if ( HposX || HposY )
				rt.anchoredPosition = new Vector2( HposX?PosParam.HposX:rt.anchoredPosition.x, HposY?PosParam.HposY:rt.anchoredPosition.y );

			if ( Hwidth || Hheight )
				rt.sizeDelta = new Vector2( Hwidth?PosParam.Hwidth:rt.sizeDelta.x, Hheight?PosParam.Hheight:rt.sizeDelta.y );

			if ( HscaleX || HscaleY )
				rt.localScale = new Vector3( HscaleX? PosParam.HScaleX : rt.localScale.x, HscaleY? PosParam.HScaleY : rt.localScale.y, 1f );

			if ( txMaxFont && tx!=null )
				tx.resizeTextMaxSize = PosParam.HmaxFont;

			if(Hactivo)
				rt.gameObject.SetActive(PosParam.Hactivo);

		}

	}


	public override void SetScreenPos( int qEscenerio )
	{
		if( qEscenerio<0 || qEscenerio>= escenarios.Length )
			return;
		
		PosesEPW PosParam = escenarios[ qEscenerio ];
		if(PosParam==null)
		{
			Debug.Log("posEPW  >> SetScreenPos >> "+this.name+"  >> escenario nulo");
			return;
		}

		if(rt==null)
			rt = GetComponent<RectTransform>();

		if(rt==null)
		{
			Debug.Log("posEPW  >> SetScreenPos >> "+this.name+"  >> RectTransform nulo");
			return;
		}

		if(tx==null)
			tx = GetComponent<Text>();

		if(tx==null)
			Debug.Log("posEPW  >> SetScreenPos >> "+this.name+"  >> Text nulo");


		if(player.isVertical)
		{
			Debug.Log(this.name+"  >> posEPW  >>  SetScreenPos  >> vertical  >>  esc: "+qEscenerio);

			// Capture ignores the toggles and stores every field, so the toggles only matter on
			// recall.
			PosParam.VposX = rt.anchoredPosition.x;
			PosParam.VposY = rt.anchoredPosition.y;
			PosParam.Vwidth = rt.sizeDelta.x;
			PosParam.Vheight = rt.sizeDelta.y;
			PosParam.Vactivo = rt.gameObject.activeSelf;
			PosParam.VScaleX = rt.localScale.x;
			PosParam.VScaleY = rt.localScale.y;


			// Without a Text component, the previously stored font size is kept.
			if ( tx!=null )
				PosParam.VmaxFont = tx.resizeTextMaxSize;
		}
		else
		{
			Debug.Log(this.name+"  >>  posEPW  >>  SetScreenPos  >> horizontal  >>  esc:  "+qEscenerio);

			PosParam.HposX = rt.anchoredPosition.x;
			PosParam.HposY = rt.anchoredPosition.y;
			PosParam.Hwidth = rt.sizeDelta.x;
			PosParam.Hheight = rt.sizeDelta.y;
			PosParam.Hactivo = rt.gameObject.activeSelf;
			PosParam.HScaleX = rt.localScale.x;
			PosParam.HScaleY = rt.localScale.y;


			if ( tx!=null )
				PosParam.HmaxFont = tx.resizeTextMaxSize;
		}

	}



	public override void SetNumEscenarios(int qEscenerios)
	{
		// Every entry of the new array is null, and any stored poses are dropped. Entries must be
		// assigned before saving or recalling, or those calls log and return.
		escenarios = new PosesEPW[qEscenerios];
	}

	/// <summary>
	/// Saves the current layout into the scenario chosen in the inspector; the numbered items below
	/// use fixed indices 0 to 4.
	/// </summary>
	[ContextMenu("Save Screen Poses esc editor")]
	public void SetEditorScreenPos()
	{	
		SetScreenPos(escenario);
	}

	[ContextMenu("Save Screen Poses esc 0")]
	public void SetEditorScreenPos0()
	{	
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

	/// <summary>
	/// Applies a stored scenario to the element, the reverse of the save items above.
	/// </summary>
	[ContextMenu("Get Screen Poses esc editor")]
	public void RecalcEditorScreenPos()
	{	
		RecalcScreenPos(escenario);
	}

	[ContextMenu("Get Screen Poses esc 0")]
	public void RecalcEditorScreenPos0()
	{	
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
