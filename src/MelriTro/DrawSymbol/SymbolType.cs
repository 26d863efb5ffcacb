/*
 * Kinds a Symbol reports from GetType; None is the enum's default value.
 */
namespace MelriTro.DrawSymbol
{
    /// <summary>
    /// 符号类型，None不绘制
    /// </summary>
    public enum SymbolType
    {
        None,
        Note,
        Rest
    }
}
