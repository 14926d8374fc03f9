// Stand-in for Unity's Animator and AnimationClip: state only (no clips are sampled).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		int m_StateHash;
		float m_NormalizedTime, m_Time;

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (char ch in name)
			{
				crc ^= (byte)ch;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return (int)~crc;
		}

		public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
		/// <summary>
		/// The layer is ignored here, and the time that Update counts restarts at zero.
		/// </summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_StateHash = stateNameHash;
			m_NormalizedTime = normalizedTime;
			m_Time = 0f;
		}

		public void Update(float deltaTime) => m_Time += deltaTime * speed;
	}
}
