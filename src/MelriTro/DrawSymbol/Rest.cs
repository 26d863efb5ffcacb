/*
 * A Symbol of type Rest that has only a duration.
 */
namespace MelriTro.DrawSymbol
{
    /// <summary>
    /// 休止符
    /// </summary>
    public class Rest : Symbol
    {
        public Rest(float duration) : base(SymbolType.Rest, duration)
        {
        }
    }
}
