	/*
	 * Holds references to cockpit UI pieces and publishes an instance in a static field.
	 * InicPanel, run from the context menu, first calls player.EditorOrientation. It then has each
	 * entry of panels recalculate its position through its IpanelCtrlr component, passing the
	 * width of cpitUp's rect and false. Reset puts back default tuning values when the component
	 * is reset in the editor.
	 */
	using UnityEngine;
	using UnityEngine.UI;


	public class cpitCtrlr:MonoBehaviour {

      public static cpitCtrlr instance;

      public naveCtrlr player;

      public float cpitCentralMin=121f;
      public Color cpitButSettOn = Color.cyan;
      public Color cpitButSettOff = Color.gray;
      public string labelFpsCounter = "fps: ";
      public Color colorButtonVarOn  = Color.yellow;
      public Color colorButtonVarOff = Color.white;

	  [Space(10)]
      public Canvas cpitUp;
	  public Image refToCpitPlayer;
      public GameObject cpitCentral;
      public float cpitCentralMax;
	  public GameObject icoApp;
	  public GameObject icoPanelApp;
      public Image panelAppButImage;
      public Sprite appMnuButSpriteOn;
      public Sprite appMnuButSpriteOff;

      public Image[] pags2;
      public Image[] pags3;
      public Image[] pags4;
      public Image[] pags5;
      public Image telonPaneles;

      [Space(10f)]
      public GameObject[] panels;

      [Space(10f)]
      public panelPause panelESC;

      [Space(10f)]
      public Button[] cpitButPanels;

      [Space(10f)]
	  public Text uiTextFpsCounter;	

      public void Reset() {
      cpitCentralMin=121f;
      cpitCentralMax=0f;
      labelFpsCounter = string.Empty;
      }

	  void Awake()
	  {
		// Awake overwrites instance unconditionally, so with several copies the last one to wake
		// is the one published.
		instance = this;
	  }

	  void DontDestroyAwake()
      {
        if (instance == null)
        {
         DontDestroyOnLoad(gameObject);
         instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
	  }

      [ContextMenu ("Inic Panels")]
	  public void InicPanel() 
	  {
       float screenSize = cpitUp.GetComponent<RectTransform>().rect.width; 

       player.EditorOrientation();

       int mx = panels.Length;
       for(int i=0;i<mx;i++)
       {
		 // Each panel needs an IpanelCtrlr component, because GetComponent returns null without
		 // one and the call then throws.
		 panels[i].GetComponent<IpanelCtrlr>().RecalcScreenPos(cpitUp.GetComponent<RectTransform>().rect.width, false);
	   }

	  }
	}
