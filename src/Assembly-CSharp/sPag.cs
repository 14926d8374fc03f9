/*
 * Drives one animated page of a story. It activates its object, plays the first clip of lanims on
 * an Animator with seek times given in seconds, and forwards pause, play and audio requests to the
 * owning story. It also localizes its UI texts by index: CollectLang gathers unique strings into a
 * shared list, ResetIndexLang records each text's position in that list, and SetLang or
 * SetUiTextIndexLang later write translated strings back through those positions. Editor menu
 * helpers restyle child buttons with the story's frame sprite and colours, and turn off raycasting
 * on texts and images.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class sPag:MonoBehaviour
{

  public sStory story;
  public RectTransform rt;
  public GameObject go;
  public Animator aCtrlr;
  public Transiciones transiccIn=Transiciones.telon,
                      transiccOut=Transiciones.telon;
  [Space(10)]
  public float pagDurac=0;
  [Space(10)]
  public bool transiccPag;
  public AnimationClip[] lanims;

  public Vector4[] infoAnims;

  [Space(10)]
  public Selectable[] spds;

  public SelMovTo[] spdsMovs;

  public int ixSelctableInic0;
  public int ixSelctableInic1;
  public int ixSelctableInic2;
  public int ixSelctableInic3;

  [Space(10)]
  public Text[] LangTexts;
  /// <summary>
  /// For each text, its index in the collected string list, or -1 when the text was not found.
  /// ResetIndexLang fills it in the same order as LangTexts.
  /// </summary>
  public int[] LangTextsIds;

  [Space(10)]
  public Text[] LangRL;
  /// <summary>
  /// For each LangRL text, the alignment used for each direction. Both arrays need at least as many
  /// entries as LangRL.
  /// </summary>
  public TextAnchor[] langRLAnchorsL;
  public TextAnchor[] langRLAnchorsR;

  ///////////////MONO BEHAVIOUR
  public sPag()
  {
  }
  /// <summary>
  /// Starts the page only when its object is inactive: it seeks to the start with the animator
  /// frozen, then plays at speed 1. A page that is already active is left as it is.
  /// </summary>
  public void Ready()
  {
    if(!gameObject.activeSelf)
    {
      PrepareBegin();
      Begin();
    }
    
  }
  public void RecalcScreenPos()
  {
  }
  
  public void RecalcOrientation()
  {
  }


  [ContextMenu("Collect Selectables")]
  public void CollectSelectables()
  {
    // Includes inactive children. Every button gets the story's frame sprite tinted white, plus
    // the story's normal, highlighted and pressed colours.
    Button[] bts=GetComponentsInChildren<Button>(true);
    int len=(bts!=null)?bts.Length:0;
    if(len==0)
    {
      spds=null;
      return;
    }
    spds=new Selectable[len];
    for(int i=0; i<len; i++)
    {
      spds[i]=bts[i];
    }
    Debug.Log(transform.name+"  >>  selectables: "+len);

    for(int i=0; i<len; i++)
    {
      Button bt=bts[i];
      Image im=bt.transform.GetComponent<Image>();
      im.sprite=story.spMarcoButs;
      im.color=Color.white;
      ColorBlock cb=bt.colors;
      cb.highlightedColor=story.coMarcoHi;
      cb.normalColor=story.coMarcoNormal;
      cb.pressedColor=story.coMarcoPres;
      bt.colors=cb;
    }
  }

  [ContextMenu("Reset Raycast")]
  public void resetRaycast()
  {
    // Disables raycasting on every Text and Image under the page, inactive ones included.
    Text[] ts=GetComponentsInChildren<Text>(true);
    for(int i=0; i<ts.Length; i++)
    {
      Text t=ts[i];
      t.raycastTarget=false;
    }
    Image[] ims=GetComponentsInChildren<Image>(true);
    for(int i=0; i<ims.Length; i++)
    {
      Image im=ims[i];
      im.raycastTarget=false;
    }

    Debug.Log("resetRaycast "+transform.name+" >>  textx: "+ts.Length+"   images: "+ims.Length);
  }
  public void SetLang()
  {

    scCtrlr sc=story.scc;

    if(sc==null)
    {
      return;
    }

    // When idiomaEsRL is false the L anchors are applied; otherwise the R anchors are.
    bool isRTL=!sc.idiomaEsRL;

    int len=LangRL.Length;
    for(int i=0; i<len;i++)
    {
      
      if(isRTL)
      {
        LangRL[i].alignment=langRLAnchorsL[i];
      }
      else
      {
        LangRL[i].alignment=langRLAnchorsR[i];
      }
    }

    len=LangTexts.Length;
    int len_dic=sc.dicc.Length;
    // Entries marked -1, or pointing outside the story dictionary, keep their current text.
    for(int i=0; i<len;i++)
    {
      if(LangTextsIds[i]==-1)
        continue;

      int ixd=LangTextsIds[i];
      if(ixd<0 || ixd>=len_dic)
        continue;
      if(LangTexts[i]!=null)
      {
        LangTexts[i].text=sc.dicc[ixd];
      }
    }
  }   


  public void CollectUiTexts()
  {
    LangTexts=GetComponentsInChildren<Text>(true);
  }

  public void CollectLang(List<string> collectLangArray)
  {
    // Adds each text to the shared list only once, so pages with equal strings share an index.
    // Texts containing line breaks are logged but still added.
    int LangTextsLength=LangTexts.Length;
    for(int i=0; i<LangTextsLength;i++)
    {
      string txt=LangTexts[i].text;
      if(txt.IndexOf('\n')>=0)
      {
        Debug.Log("CollectLang >> texto con ret carro >> spags >> "
                    +transform.name
                    +" >>  uiText: "
                    +LangTexts[i].name
                    +"  texto: "
                    +LangTexts[i].text
                    );
      }
      if(!collectLangArray.Contains(txt))
      {
        collectLangArray.Add(txt);
      }
    }
  }

  public void ResetIndexLang(List<string> collectLangArray)
  {
    int LangTextsLength=LangTexts.Length;
    // Rebuilds the index array to match the current LangTexts order. Texts missing from the list
    // get -1 and a log line.
    LangTextsIds=new int[LangTextsLength];
    for(int i=0; i<LangTextsLength;i++)
    {
      string txt=LangTexts[i].text;
      int ix=collectLangArray.IndexOf(txt);
      LangTextsIds[i]=ix;
      if(ix<0)
      {
        Debug.Log("ResetIndexLang >> texto no encontrado >> spags >> "
                    +transform.name
                    +" >>  uiText: "
                    +LangTexts[i].name
                    +"  texto: "
                    +LangTexts[i].text
                    );
      }
    }
    
  }

  public void SetUiTextIndexLang(List<string> langArray)
  {
    int LangTextsIdsLength=LangTextsIds.Length;
    for(int i=0; i<LangTextsIdsLength;i++)
    {
      int ixLang=LangTextsIds[i];
      if(ixLang<0)
      {
        Debug.Log("SetUiTextIndexLang >> uiTextID < 0  "
                  +transform.name
                  +" >>  uiText: "
                  +LangTexts[i].name
                  +"  texto: "
                  +LangTexts[i].text
                  );
        continue;
      }
      // langArray has to be ordered like the list used in ResetIndexLang.
      LangTexts[i].text=langArray[ixLang];
     
    }
    
  }
  


  // / -- Repro FUNCTIONS /// --
  public void PrepareBegin(float startAt=0)
  {
    go.SetActive(true);
    if(lanims==null)
    {
      return;
    }
    int len=lanims.Length;
    if(len<1)
    {
      return;
    }
    float lan0Length=lanims[0].length;
    // Seconds are turned into a normalized time of the first clip, and a clip length of 0 falls
    // back to the start. For example, startAt 1.5 on a 3-second clip starts at 0.5.
    float normtime=(lan0Length<=0)?0:startAt/lan0Length;

    if(aCtrlr!=null)
    {
      aCtrlr.Play(lanims[0].name, -1, normtime );
      // Speed 0 holds the pose at that frame until Begin or ReproSpeed sets a speed.
      aCtrlr.speed=0;
    }
  }


  public void Begin(float startAt=0f,float speed=1f)
  {
    go.SetActive(true);
    if(lanims==null)
    {
      return;
    }
    int len=lanims.Length;
    if(len<1)
    {
      return;
    }
    float lan0Length=lanims[0].length;
    float normtime=(lan0Length<=0)?0:startAt/lan0Length;

    if(aCtrlr!=null)
    {
      aCtrlr.speed=speed;
      aCtrlr.Play(lanims[0].name, -1, normtime );
    }

  }

  public void ReproAt(float at=0f)
  {
    if(!gameObject.activeSelf)
    {
      return;
    }
    if(lanims==null)
    {
      return;
    }
    int len=lanims.Length;
    if(len<1)
    {
      return;
    }
    float lan0Length=lanims[0].length;

    float normtime=(lan0Length<=0)?0:at/lan0Length;

    if(aCtrlr!=null)
    {
      aCtrlr.Play(lanims[0].name, -1, normtime );
      // Update(0) evaluates the animator at once, so the pose for the new time shows without time
      // advancing, even at speed 0.
      aCtrlr.Update(0f);
    }

  }
  public void ReproSpeed(float speed=0f)
  {
    if(!gameObject.activeSelf)
    {
      return;
    }
    if(lanims==null)
    {
      return;
    }
    int len=lanims.Length;
    if(len<1)
    {
      return;
    }
    if(aCtrlr!=null)
    {
      aCtrlr.speed=speed;
    }

  }
  public void PrepareEnd()
  {

  }
  public void End()
  {

    go.SetActive(false);
  }


  void Awake()
  {
    // go and rt default to this object and its RectTransform when they are not assigned.
    if(go==null)
      {
        go=gameObject;
      }
    if(rt==null)
    {
      rt=transform.GetComponent<RectTransform>();
    }
  }

  /// <summary>
  /// These calls, like SccPlayAudioId, pass through to the owning story and do nothing when there
  /// is none.
  /// </summary>
  public void ReproPause()
  {
    if(story!=null)
    {
      story.ReproPause();
    }
  }
  public void ReproPauseDelayed(float delay)
  {
    if(story!=null)
    {
      story.ReproPauseDelayed(delay);
    }
  }
  public void ReproPlay()
  {
    if(story!=null)
    {
      story.ReproPlay();
    }
  }

  //////// Encadenado entre spags de un story

  public void SccPlayAudioId(int idClip)
  {
    if(story!=null)
    {
      story.SccPlayAudioId(idClip);
    }
  }


}
