// Stand-in for the FlatRedBall engine, written from this game's calls: emitters keep their
// settings and follow what they are attached to, but there are no particles, so Emit and TimedEmit
// show nothing. An emitter list loaded from content that the project does not hold is a blank
// placeholder that makes each emitter the game asks it for.
namespace FlatRedBall.Graphics.Particle
{
    public class Emitter : PositionedObject
    {
        public bool TimedEmission { get; set; }
        public bool RotationChangesParticleRotation { get; set; }
        public bool ParentVelocityChangesEmissionVelocity { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;

        public void Emit()
        {
        }

        public void TimedEmit()
        {
        }

        public Emitter Clone()
        {
            Emitter copy = CopyTo(new Emitter());
            copy.TimedEmission = TimedEmission;
            copy.RotationChangesParticleRotation = RotationChangesParticleRotation;
            copy.ParentVelocityChangesEmissionVelocity = ParentVelocityChangesEmissionVelocity;
            copy.ScaleX = ScaleX;
            copy.ScaleY = ScaleY;
            return copy;
        }
    }

    public class EmitterList : NameableList<Emitter>
    {
        internal static EmitterList MakePlaceholder()
        {
            EmitterList list = new EmitterList();
            list.MakeBlank = name => new Emitter { Name = name };
            return list;
        }

        /// <summary>The first emitter, made blank on a placeholder; null on an empty list.</summary>
        public Emitter FirstOrDefault()
        {
            return MakeBlank == null && Count == 0 ? null : this[0];
        }

        public EmitterList Clone()
        {
            EmitterList copy = MakeBlank == null ? new EmitterList() : MakePlaceholder();
            foreach (Emitter emitter in this)
                copy.Add(emitter.Clone());
            return copy;
        }

        public void AttachTo(PositionedObject parent, bool changeRelative)
        {
            foreach (Emitter emitter in this)
                emitter.AttachTo(parent, changeRelative);
        }

        public void RemoveFromManagers()
        {
            RemoveFromManagers(true);
        }

        public void RemoveFromManagers(bool clearThis)
        {
            foreach (Emitter emitter in this)
                SpriteManager.RemoveEmitter(emitter);
        }
    }
}
