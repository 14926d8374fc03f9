/*
 * Holds a static reference to a curtain canvas and its image. Awake sets the reference to the
 * newest instance. DontDestroyAwake would keep the first instance across scene loads and destroy
 * any duplicates.
 */
using UnityEngine;
using UnityEngine.UI;

public class TelonCanvasCtrlr : MonoBehaviour {

    public static TelonCanvasCtrlr instance;

    public Canvas telonCanvas;
    public Image telonImage;

    void Awake() {
        instance = this;
    }

    void DontDestroyAwake() {
        //para que lo maneja su control propio
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this) {
            Destroy(gameObject);
        }
    }
}
