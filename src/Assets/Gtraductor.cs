using UnityEngine;

// traductor de los diccionarios (referenciado por los repositorios de idiomas; ningun script lo llama)
public class Gtraductor : MonoBehaviour{
}
