	/*
	 * Keeps one persistent bridge that forwards outgoing values through the conector delegate and
	 * hands incoming values to reciver. The first instance survives scene loads.
	 */
	using UnityEngine;

	public class Conectador : MonoBehaviour {
		  
		public delegate void Conector (object arg);
		public Conector conector;

		public Ireciver reciver;

		public static Conectador _instance;

		private void Awake (){
			if (_instance == null) {
				_instance = this;
				DontDestroyOnLoad (gameObject.transform.gameObject);
			} else {
				// Each later copy passes its own reciver to the surviving instance, overwriting it
				// even with null, and then destroys itself.
				if (reciver != null) {
					_instance.reciver = reciver;
				} else {
					_instance.reciver = null;
				}
				Destroy (this.gameObject);
			}
		}

		public void SendToUWP (object arg)
		{
			if (conector != null) { // Pregunto si no es null
				conector (arg); // Envio como parametro lo necesario
			} else {
				UnityEngine.Debug.Log ("Conectador >> No delegate registrado.");
			}
		}

		public void ReceiveFromUWP (object arg){

				if (reciver != null) {
					reciver.Receive (arg);
				} else {
					UnityEngine.Debug.Log ("Conectador >> No receiver configurado.");
				}
		}
}
