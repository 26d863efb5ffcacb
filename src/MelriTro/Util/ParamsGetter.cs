/*
 * Supplies layout sizes from one lazily created instance. These are a whole-note length scaled
 * from the shortest note value set with SetUnit, 16 by default, and a fixed 10 units per staff
 * step.
 */
namespace MelriTro.Util
{
    /// <summary>
    /// 谱面绘制的尺寸参数（单例）
    /// </summary>
    public class ParamsGetter
    {
        private static ParamsGetter instance;
        private int unit = 16;

        public static ParamsGetter GetInstance()
        {
            if (instance == null)
            {
                instance = new ParamsGetter();
            }
            return instance;
        }

        /// <summary>
        /// 最短音符，16即十六分音符
        /// </summary>
        public void SetUnit(int unit)
        {
            this.unit = unit;
        }

        /// <summary>
        /// 全音符的长度，最短音符占20，所以时值乘以它总是整数（四分音符80）
        /// </summary>
        public int GetUnifiedLength()
        {
            // With unit 32 the result is 640, so a thirty-second note is 20 and a quarter note
            // 160.
            return unit * 20;
        }

        /// <summary>
        /// 相邻音级的高度差，即线间距的一半
        /// </summary>
        public int GetPitchPositionDiff()
        {
            return 10;
        }
    }
}
