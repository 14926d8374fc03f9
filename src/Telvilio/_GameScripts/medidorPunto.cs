/*
 * Copies the distancia of the medidor on its parent transform every frame, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class medidorPunto : MonoBehaviour
{
    public float distancia;
    medidor m;

    void Awake()
    {
        m = transform.parent.GetComponent<medidor>();
    }

    void Update()
    {
        if (m!=null)
        {
            distancia = m.distancia;
        }
    }
}
