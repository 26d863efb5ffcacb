/*
 * A Symbol of type Note that adds pitch spelling and layout data. The constructor fixes the type
 * and passes the duration to Symbol. It also sets step, octave and accidental. Shift and stem
 * direction start at 0 and false until their setters are called. Octave is kept as a string, like
 * step.
 */
namespace MelriTro.DrawSymbol
{
    /// <summary>
    /// 音符：音名、八度、变音记号("sharp"/"flat"/"")、相对谱表中线的位移和符干朝向
    /// </summary>
    public class Note : Symbol
    {
        private string step;
        private string octave;
        private string accidental;
        private int shift;
        private bool upOrDown; //true符干朝上

        /// <summary>
        /// The type is always SymbolType.Note; the duration goes to the base class unchanged.
        /// </summary>
        public Note(string step, string octave, string accidental, float duration) : base(SymbolType.Note, duration)
        {
            this.step = step;
            this.octave = octave;
            this.accidental = accidental;
        }

        public string GetStep()
        {
            return step;
        }

        public void SetStep(string step)
        {
            this.step = step;
        }

        public string GetOctave()
        {
            return octave;
        }

        public void SetOctave(string octave)
        {
            this.octave = octave;
        }

        public string GetAccidental()
        {
            return accidental;
        }

        public void SetAccidental(string accidental)
        {
            this.accidental = accidental;
        }

        public int GetShift()
        {
            return shift;
        }

        public void SetShift(int shift)
        {
            this.shift = shift;
        }

        public bool GetUpOrDown()
        {
            return upOrDown;
        }

        public void SetUpOrDown(bool upOrDown)
        {
            this.upOrDown = upOrDown;
        }
    }
}
