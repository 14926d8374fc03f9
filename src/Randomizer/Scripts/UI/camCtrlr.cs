using UnityEngine;

//==========================================
//
//		Controlador de la cámara de la aplicación externa
//
//		Persigue el target de forma suave con la rotación 
//
//==========================================
public class camCtrlr : MonoBehaviour
{
    public Transform target;
    public float offsetPos;
    public float rotationDamping = 3.0f;

    // Display text of the calculated framerate
    public UnityEngine.UI.Text uiTextFpsCounter;
    public string labelFpsCounter = "fps: ";
    
    // Cached transform
    Transform t;
    Transform tt;

    void Awake()
    {
        // Cache component
        t = transform;
    }

    void Start()
    {
        // Cache component lookup at startup instead of doing this every frame		
        tt = target.transform;
    }

    // Follow the target
    public void xLateUpdate()
    {
        // Make sure the target is assigned first!
        if (!tt)
            return;

        // Damp the rotation around the z-axis
        Vector3 v = t.eulerAngles;
        float wantedRotationAngle = tt.eulerAngles.z;
        float currentRotationAngle = t.eulerAngles.z;

        // LerpAngle takes the shorter way round the 0/360 wrap and clamps its fraction to 0..1.
        // With rotationDamping 3 at 60 fps, about 5% of the remaining angle is closed each frame.
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        // Position the camera pos on the x axis and y axis to that of the target without nay further computation
        t.position = new Vector3(tt.position.x, tt.position.y, -3.0f);

        // The new angle is applied before the offset so that t.up below already points along the
        // damped rotation.
        v.z = currentRotationAngle;
        t.eulerAngles = v;
        if (offsetPos != 0.0f)
        {
            // This shifts the camera offsetPos units along its own up axis. At 90° that axis is
            // world -X, so the camera moves sideways instead of up.
            t.position = new Vector3(t.position.x + t.up.x * offsetPos, t.position.y + t.up.y * offsetPos, t.position.z + t.up.z * offsetPos);
        }
    }
    void OnGUI()
    {
        uiTextFpsCounter.text = labelFpsCounter + gfps.fps.ToString("F0"); // Print fps
    }
}

// fps de la aplicacion, calculado del ultimo frame
public static class gfps
{
    /// <summary>
    /// This is derived from the last frame only. A deltaTime of 0.02 gives 50.
    /// </summary>
    public static float fps { get { return 1.0f / Time.deltaTime; } }
}
