// Stand-in for Unity's ParticleSystem: module structs write through to the system's state; nothing is simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		/// <summary>
		/// Holds only a constant; Unity's MinMaxCurve also has curve and two-constant modes, and
		/// its constant is a property, not a field.
		/// </summary>
		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public struct MinMaxGradient
		{
			public Color color;

			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
		}

		MinMaxCurve m_StartSize = 1f, m_StartSpeed = 5f, m_RateOverTime = 10f, m_Limit = 1f;
		MinMaxGradient m_StartColor = Color.white;
		int m_CycleCount = 1, m_NumTilesX = 1, m_NumTilesY = 1;

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public LimitVelocityOverLifetimeModule limitVelocityOverLifetime => new LimitVelocityOverLifetimeModule(this);
		public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

		public struct MainModule
		{
			readonly ParticleSystem ps;
			internal MainModule(ParticleSystem ps) { this.ps = ps; }

			public MinMaxCurve startSize { get => ps.m_StartSize; set => ps.m_StartSize = value; }
			public MinMaxCurve startSpeed { get => ps.m_StartSpeed; set => ps.m_StartSpeed = value; }
			public MinMaxGradient startColor { get => ps.m_StartColor; set => ps.m_StartColor = value; }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

			public MinMaxCurve rateOverTime { get => ps.m_RateOverTime; set => ps.m_RateOverTime = value; }
		}

		public struct LimitVelocityOverLifetimeModule
		{
			readonly ParticleSystem ps;
			internal LimitVelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }

			public MinMaxCurve limit { get => ps.m_Limit; set => ps.m_Limit = value; }
		}

		public struct TextureSheetAnimationModule
		{
			readonly ParticleSystem ps;
			internal TextureSheetAnimationModule(ParticleSystem ps) { this.ps = ps; }

			public int cycleCount { get => ps.m_CycleCount; set => ps.m_CycleCount = value; }
			public int numTilesX { get => ps.m_NumTilesX; set => ps.m_NumTilesX = value; }
			public int numTilesY { get => ps.m_NumTilesY; set => ps.m_NumTilesY = value; }
		}
	}

	public class ParticleSystemRenderer : Renderer { }
}
