/*
 * Plays a tutorial story as a series of pages, one shown at a time. SetPagActual ends every other
 * page, starts the chosen one and launches the DoShow coroutine. DoShow adds frame time to timePag
 * and moves to the next page once the current page's duration is reached, and it leaves the last
 * page running when it stops. pagActual, timePag and pausado are shared by the playback, pause and
 * query methods, and corShow holds the running coroutine. Language and screen-position calls go to
 * every page in array order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// una historia del tutorial: sus paginas (sPag) se reproducen una tras otra
public class sStory:Istory
{
  public scCtrlr scc;
  public sPag[] pags;

  [Space(10)]
  public Sprite spMarcoButs;
  public Color coMarcoNormal;
  public Color coMarcoHi;
  public Color coMarcoPres;

  /// <summary>
  /// Index of the page being shown and the time reached in it; StartShow(false) resumes from both.
  /// </summary>
  int pagActual;
  float timePag;          // tiempo transcurrido en la pagina actual
  /// <summary>
  /// Set by ReproPause; while it is true DoShow adds no time, so the page never advances.
  /// </summary>
  bool pausado;
  /// <summary>
  /// Zoom value of the previous SetTouchZoom call, shared by all pages.
  /// </summary>
  float lastTouchZoom;
  Coroutine corShow;

  public override void Inic()
  {
    Clean();
    pagActual=0;
    timePag=0f;
  }
  public override void Ready()
  {
    StartShow(true);
  }
  public override void RecalcScreenPos()
  {
    for(int i=0; i<pags.Length; i++)
    {
      pags[i].RecalcScreenPos();
    }
  }
  public override void SetIposes(int qEscenario)
  {
    // Passing true includes inactive children, so positions are also set on pages that are hidden.
    Ipos[] iposes=GetComponentsInChildren<Ipos>(true);
    for(int i=0; i<iposes.Length; i++)
    {
      iposes[i].SetScreenPos(qEscenario);
    }
  }
  public override void GetIposes(int qEscenario)
  {
    Ipos[] iposes=GetComponentsInChildren<Ipos>(true);
    for(int i=0; i<iposes.Length; i++)
    {
      iposes[i].RecalcScreenPos(qEscenario);
    }
  }
  public override void Clean()
  {
    StoptShow(true);
  }
  public override void End()
  {
    StoptShow(true);
    pagActual=0;
    timePag=0f;
  }

  // restart=false: si ya se esta reproduciendo sigue donde va
  public override void StartShow(bool restart=false)
  {
    if(corShow!=null && !restart)
    {
      return;
    }
    if(restart)
    {
      pagActual=0;
      timePag=0f;
    }
    // Without restart and with no coroutine running, this resumes at the saved page and time
    // through Begin(timePag).
    SetPagActual(pagActual, true, timePag);
  }
  // inmed: oculta las paginas; si no, la actual queda parada a la vista
  public override void StoptShow(bool inmed=false)
  {
    if(corShow!=null)
    {
      StopCoroutine(corShow);
    }
    corShow=null;
    for(int i=0; i<pags.Length; i++)
    {
      // With inmed every page ends; otherwise the current page is only frozen at speed 0 and stays
      // on screen.
      if(inmed || i!=pagActual)
      {
        pags[i].End();
      }
      else
      {
        pags[i].ReproSpeed(0f);
      }
    }
  }

  public override int GetNumPags()
  {
    return pags.Length;
  }
  public override int GetPagActual()
  {
    return pagActual;
  }
  public override float GetTimePagActual()
  {
    return timePag;
  }
  public override float GetDuracion()
  {
    // Adds up each page's pagDurac; for example, pages of 3, 0 and 5 seconds give 8, and a
    // zero-length page adds nothing even though it waits for the user.
    float d=0f;
    for(int i=0; i<pags.Length; i++)
    {
      d+=pags[i].pagDurac;
    }
    return d;
  }
  public override float GetDuracionPag(int qPag)
  {
    return pags[qPag].pagDurac;
  }
  // innmed: salta a startAt; si no, la pagina ya visible sigue donde estaba
  public override void SetPagActual(int qPag, bool innmed=false, float startAt=0f)
  {
    if(corShow!=null)
    {
      StopCoroutine(corShow);
    }
    for(int i=0; i<pags.Length; i++)
    {
      if(i!=qPag)
      {
        pags[i].End();
      }
    }
    // State is set before the page starts, so the coroutine started below reads the new page and
    // time.
    pagActual=qPag;
    timePag=startAt;
    pausado=false;
    if(innmed)
    {
      pags[qPag].Begin(startAt);
    }
    else
    {
      pags[qPag].Ready();
    }
    // Unity can't start a coroutine on an inactive object, so there the page is only prepared and
    // nothing advances it.
    if(gameObject.activeInHierarchy)
    {
      corShow=StartCoroutine(DoShow());
    }
  }

  // duracion 0: la pagina espera al usuario
  IEnumerator DoShow()
  {
    while(true)
    {
      float dur=pags[pagActual].pagDurac;
      // Each pass waits about one frame; for example, a 3 s page at 60 fps advances after about
      // 180 unpaused frames.
      while(dur<=0f || timePag<dur)
      {
        yield return new WaitForSeconds(0f);
        if(!pausado)
        {
          timePag+=Time.deltaTime;
        }
      }
      // On the last page the loop stops without ending that page, so it stays visible.
      if(pagActual>=pags.Length-1)
      {
        break;
      }
      // PrepareEnd runs before End, and timePag is reset so the next page starts from its
      // beginning.
      pags[pagActual].PrepareEnd();
      pags[pagActual].End();
      pagActual++;
      timePag=0f;
      pags[pagActual].Begin();
    }
    corShow=null;
  }

  void OnDisable()
  {
    // Deactivating the object stops its coroutines, so the handle is dropped and a later
    // StartShow(false) can start a new one.
    corShow=null;
  }

  public void ReproPause()
  {
    pausado=true;
    pags[pagActual].ReproSpeed(0f);
  }
  public void ReproPauseDelayed(float delay)
  {
    // The pause takes effect delay seconds later, on whichever page is current at that moment.
    StartCoroutine(DoPauseDelayed(delay));
  }
  IEnumerator DoPauseDelayed(float delay)
  {
    yield return new WaitForSeconds(delay);
    ReproPause();
  }
  public void ReproPlay()
  {
    pausado=false;
    pags[pagActual].ReproSpeed(1f);
  }
  public void SccPlayAudioId(int idClip)
  {
    scc.player.PlayAudioHud(scc.audiosClips[idClip]);
  }

  public override void SetLang()
  {
    for(int i=0; i<pags.Length; i++)
    {
      pags[i].SetLang();
    }
  }
  public override void SetLangUsingCorut()
  {
    // Updates one page per frame instead of all of them at once.
    StartCoroutine(DoSetLang());
  }
  IEnumerator DoSetLang()
  {
    for(int i=0; i<pags.Length; i++)
    {
      pags[i].SetLang();
      yield return new WaitForSeconds(0f);
    }
  }
  public override void CollectLang(List<string> collectLangArray)
  {
    for(int i=0; i<pags.Length; i++)
    {
      pags[i].CollectLang(collectLangArray);
    }
  }
  public override void ResetIndexLang(List<string> collectLangArray)
  {
    for(int i=0; i<pags.Length; i++)
    {
      pags[i].ResetIndexLang(collectLangArray);
    }
  }
  public override void SetUiTextIndexLang(List<string> langArray)
  {
    for(int i=0; i<pags.Length; i++)
    {
      pags[i].SetUiTextIndexLang(langArray);
    }
  }
  public override void CollectUiTexts()
  {
    for(int i=0; i<pags.Length; i++)
    {
      pags[i].CollectUiTexts();
    }
  }

  public override void SetTouchZoom(int qPag, float qZoom, Vector2 posTouch1, Vector2 posTouch2)
  {
    // Each call scales the page by a fixed step, chosen by comparing with the previous zoom: 1.2
    // after 1.0 multiplies localScale by 1.1, and an equal or smaller value multiplies it by 0.9.
    float delta=qZoom>lastTouchZoom?1.1f:0.9f;
    lastTouchZoom=qZoom;
    pags[qPag].rt.localScale=pags[qPag].rt.localScale*delta;
  }
}
