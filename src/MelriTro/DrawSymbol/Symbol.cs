/*
 * Base for drawable symbols, holding a type and a duration that are set only by the constructor.
 */
namespace MelriTro.DrawSymbol
{
    /// <summary>
    /// 谱面符号基类，时值以全音符为1
    /// </summary>
    public class Symbol
    {
        private SymbolType type;
        private float duration;

        public Symbol(SymbolType type, float duration)
        {
            this.type = type;
            this.duration = duration;
        }

        /// <summary>
        /// new hides object.GetType, so calls made through a Symbol reference return the
        /// SymbolType.
        /// </summary>
        public new SymbolType GetType()
        {
            return type;
        }

        public float GetDuration()
        {
            return duration;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy of the runtime type, so a cloned Note is still a
        /// Note.
        /// </summary>
        public Symbol Clone()
        {
            return (Symbol)MemberwiseClone();
        }
    }
}
