// Stand-in for Unity's ParticleSystem (its start size and speed and its shape module) and
// ParticleSystemRenderer. Nothing is drawn here: the settings are kept as values, as the
// particle system keeps them, for the code that reads and scales them.
namespace UnityEngine
{
    /// <summary>
    /// A particle effect's settings: start size and speed (the Unity 5-era properties the app uses)
    /// and the emission shape.
    /// </summary>
    public class ParticleSystem : Component
    {
        internal bool shapeEnabled = true;
        internal float shapeRadius = 1;

        public float startSize = 1;
        public float startSpeed = 5;

        /// <summary>
        /// The emission shape. As in Unity the module is a handle onto this system, so setting a
        /// copy's members changes the system.
        /// </summary>
        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        /// <summary>A handle onto a particle system's emission shape.</summary>
        public struct ShapeModule
        {
            readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.shapeEnabled; }
                set { system.shapeEnabled = value; }
            }

            public float radius
            {
                get { return system.shapeRadius; }
                set { system.shapeRadius = value; }
            }
        }
    }

    /// <summary>How a particle system's particles are drawn: the stretch settings the app scales.</summary>
    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale = 2;
        public float velocityScale;
    }
}
