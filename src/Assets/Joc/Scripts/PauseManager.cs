using UnityEngine;

public class PauseManager : MonoBehaviour
{
	Canvas canvas;


	void Start()
	{
		canvas = GetComponent<Canvas>();
	}

	void Update()
	{
		// Canvas visibility and time scale flip separately; calling Pause alone inverts the time
		// scale but leaves the canvas as it is.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.RightControl)) // ESC en PC o botón atrás en Android, o Control derecho
		{
			canvas.enabled = !canvas.enabled; // Oculta/mostrar el Canvas
			Pause(); // Pausa o reanuda el juego
		}
	}

    public void Pause()
    {
        // Any nonzero scale, e.g. 0.5, counts as running; resuming always restores 1.
        Time.timeScale = Time.timeScale == 0 ? 1 : 0; // Alternar entre pausa y reanudar
    }

    public void Quit()
    {
        Application.Quit(); // Cierra la aplicación (no funciona en el editor)
    }
}
