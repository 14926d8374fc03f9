/*
 * Draws a LineRenderer between two transforms and stores their distance in distancia, both in edit
 * mode and in play. Reset takes the end points from exactly two child SpriteRenderers, while Awake
 * only checks references that are already set. The ok flag gates Update, which redraws only when
 * either end has moved since the last Recalc.
 */
using UnityEngine;

[ExecuteInEditMode]
public class medidor : MonoBehaviour
{
    public float distancia;

    [Space(10)]
    public Transform ti, tf;
    public LineRenderer lr;
    bool ok;
    Vector3 posi, posf;

    void Reset()
    {
        ok = false;
        var hijos = GetComponentsInChildren<SpriteRenderer>();
        if (hijos.Length == 2)
        {
            ti = hijos[0].transform;
            tf = hijos[1].transform;
        }
        lr = GetComponent<LineRenderer>();
        if (ti != null && tf != null && lr != null)
        {
            ok = true;
        }
        if (ok)
        {
            
            Recalc();
        }
    }

    void Awake()
    {
        ok = false;
        if (ti != null && tf != null && lr != null)
        {
            ok = true;
        }
        if (lr != null)
        {
            // Order 10 draws the line above lower-ordered renderers in its layer.
            lr.sortingOrder = 10;
        }
        if (ok)
        {
            Recalc();
        }
    }

    void Update()
    {
        if (!ok) return;
        if (posi != ti.position || posf != tf.position)
        {
            Recalc();
        }
    }

    public void Recalc()
    {
        posi = ti.position;
        posf = tf.position;
        distancia = Vector3.Distance(posi, posf);
        lr.SetPosition(0, posi);
        lr.SetPosition(1, posf);
    }


}
