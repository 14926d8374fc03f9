using UnityEngine;

// Representa cada elemento de las paginas que hay que limpiar al cambiar de una página a otra
public class PgSupervisor: MonoBehaviour {

	[Space(10)]
	public GameObject clean1;
	public GameObject clean2;
	public GameObject clean3;

	[Space(10)]
	public IpopUp popup1;
	public IpopUp popup2;
	public IpopUp popup3;

	[Space(10)]
	public ButtonPanel butpanel1;
	public ButtonPanel butpanel2;
	public ButtonPanel butpanel3;

	#region inicialization

	// call aplicacion inic, esta el aplicacion inc que llama a esto 
    public void Clean() {
		// Every slot is optional, and empty slots are skipped.
		if (clean1 != null) clean1.SetActive(false);
		if (clean2 != null) clean2.SetActive(false);
		if (clean3 != null) clean3.SetActive(false);

		if (popup1 != null) popup1.Close ();
		if (popup2 != null) popup2.Close ();
		if (popup3 != null) popup3.Close ();
	}

	/// <summary>
	/// Button panels are not closed by Clean. They need this separate call.
	/// </summary>
	public void CleanMenuPanels() {
		if (butpanel1) butpanel1.Close ();
		if (butpanel2) butpanel2.Close ();
		if (butpanel3) butpanel3.Close ();
	}

	#endregion

}
