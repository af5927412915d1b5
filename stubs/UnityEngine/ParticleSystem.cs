// Stand-in for Unity's ParticleSystem (see README): no particles, only the emission settings.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private bool _emissionEnabled = true;
        [SerializeField] private float _rateOverTime = 10f;

        /// <summary>A view on this system's emission settings: setting its members changes the system.</summary>
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>No particles are emitted here.</summary>
        public void Stop()
        {
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get => _system._emissionEnabled;
                set => _system._emissionEnabled = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => new MinMaxCurve(_system._rateOverTime);
                set => _system._rateOverTime = value.constant;
            }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
