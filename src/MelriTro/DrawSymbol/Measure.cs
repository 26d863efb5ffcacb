/*
 * Stores one measure's symbols, nested by voice, staff and symbol, with the clefs of its two
 * staves, which default to G2 and F4. The getters return the stored list and array themselves, so
 * changes made by callers show up in the measure.
 */
using System.Collections.Generic;

namespace MelriTro.DrawSymbol
{
    /// <summary>
    /// 小节：符号表按[声部][谱表][符号]排列，head为上下两个谱表的谱号（如"G2"、"F4"）
    /// </summary>
    public class Measure
    {
        private List<List<List<Symbol>>> measureSymbolList = new List<List<List<Symbol>>>();
        private int measureLength;
        private string[] head = { "G2", "F4" };

        public List<List<List<Symbol>>> GetMeasureSymbolList()
        {
            return measureSymbolList;
        }

        public void SetMeasureSymbolList(List<List<List<Symbol>>> measureSymbolList)
        {
            this.measureSymbolList = measureSymbolList;
        }

        public void SetMeasureLength(int measureLength)
        {
            this.measureLength = measureLength;
        }

        public string[] GetHead()
        {
            return head;
        }

        public void SetHead(string clef0, string clef1)
        {
            // A new array replaces the old one, so an array returned earlier by GetHead keeps the
            // old clefs.
            head = new string[] { clef0, clef1 };
        }
    }
}
