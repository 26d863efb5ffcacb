/*
 * Parses the MusicXML in CommonParams into Measure objects when constructed. It walks the first
 * part's measures in order and carries divisions, time signature and both clefs forward from
 * attributes elements. Each note or rest is filed under its voice slot and staff. A pitch becomes
 * a shift from its staff's middle line, which MeasureViewSingle uses to place heads and ledger
 * lines. Missing elements fall back to defaults through Read.
 */
using System.Collections.Generic;
using System.Xml;
using MelriTro.DrawSymbol;

namespace MelriTro.Util
{
    /// <summary>
    /// 解析CommonParams.xmlText中的MusicXML（score-partwise，只读第一个part）
    /// </summary>
    public class XmlFacade
    {
        /// <summary>
        /// 拍号，如2/4
        /// </summary>
        public class Beat
        {
            private string beats;
            private string beatType;

            public Beat(string beats, string beatType)
            {
                this.beats = beats;
                this.beatType = beatType;
            }

            public string GetBeats()
            {
                return beats;
            }

            public string GetBeatType()
            {
                return beatType;
            }
        }

        /// <summary>
        /// Holds the last time signature seen in any measure, or 4/4 if none appears.
        /// </summary>
        private Beat beat = new Beat("4", "4");
        private List<Measure> measureList = new List<Measure>();

        public XmlFacade()
        {
            XmlDocument doc = new XmlDocument();
            // Malformed text makes LoadXml throw an XmlException, so no measures are built.
            doc.LoadXml(CommonParams.GetInstance().xmlText);
            // Kept outside the loop, so measures without attributes use the last value seen.
            int divisions = 1;
            // Index 0 is the upper-staff clef and index 1 the lower; both carry over between
            // measures like divisions.
            string[] clefs = { "G2", "F4" };
            foreach (XmlNode m in doc.SelectNodes("/score-partwise/part[1]/measure"))
            {
                Measure measure = new Measure();
                // Reset for each measure, so voices 1 and 5 in one measure become slots 0 and 1,
                // and numbering restarts in the next measure.
                List<string> voices = new List<string>(); //声部按出现顺序编号
                foreach (XmlNode e in m.ChildNodes)
                {
                    if (e.Name == "attributes")
                    {
                        // A missing divisions element keeps the previous value through the
                        // default; non-numeric text makes int.Parse throw.
                        divisions = int.Parse(Read(e, "divisions", divisions + ""));
                        if (e["time"] != null)
                        {
                            beat = new Beat(Read(e, "time/beats", "4"), Read(e, "time/beat-type", "4"));
                        }
                        foreach (XmlNode c in e.SelectNodes("clef"))
                        {
                            clefs[Read(c, "@number", "1") == "2" ? 1 : 0] = Read(c, "sign", "G") + Read(c, "line", "2");
                        }
                    }
                    else if (e.Name == "note")
                    {
                        string voice = Read(e, "voice", "1");
                        // Any staff value other than 2 counts as the upper staff.
                        int staff = Read(e, "staff", "1") == "2" ? 1 : 0;
                        int v = voices.IndexOf(voice);
                        if (v < 0)
                        {
                            v = voices.Count;
                            voices.Add(voice);
                            // Each new voice slot holds two symbol lists, one for each staff.
                            measure.GetMeasureSymbolList().Add(new List<List<Symbol>> { new List<Symbol>(), new List<Symbol>() });
                        }
                        // duration以divisions为四分音符，换算成以全音符为1
                        float duration = int.Parse(Read(e, "duration", "0")) / (divisions * 4f);
                        // With divisions 2, a duration of 1 is an eighth note: 1 / (2·4) = 0.125.
                        // A missing duration gives 0.
                        Symbol symbol;
                        if (e["rest"] != null)
                        {
                            symbol = new Rest(duration);
                        }
                        else
                        {
                            string step = Read(e, "pitch/step", "C");
                            string octave = Read(e, "pitch/octave", "4");
                            string alter = Read(e, "pitch/alter", "0");
                            // Only alter values 1 and -1 become accidentals; 0, a missing value
                            // and 2 or -2 all draw none.
                            Note note = new Note(step, octave, alter == "1" ? "sharp" : alter == "-1" ? "flat" : "", duration);
                            // 相对谱表中线的位移：上方谱表B4，下方谱表D3
                            note.SetShift((Pitch(step, octave) - (staff == 0 ? Pitch("B", "4") : Pitch("D", "3"))) * ParamsGetter.GetInstance().GetPitchPositionDiff());
                            // E4 on the upper staff: Pitch gives 2+28=30 against 34 for B4, so
                            // shift is -40. Notes below the middle line get true and keep an
                            // unflipped head; notes on or above it are drawn rotated.
                            note.SetUpOrDown(note.GetShift() < 0);
                            symbol = note;
                        }
                        measure.GetMeasureSymbolList()[v][staff].Add(symbol);
                    }
                }
                // SetHead runs after all of the measure's children are read, so a measure gets the
                // clefs in force at its end.
                measure.SetHead(clefs[0], clefs[1]);
                measureList.Add(measure);
            }
        }

        private static string Read(XmlNode node, string path, string defaultValue)
        {
            XmlNode n = node.SelectSingleNode(path);
            // Trims the value, so text like " 2 " still matches "2" and parses.
            return n == null ? defaultValue : n.InnerText.Trim();
        }

        // 按音级计数，每八度7级
        private static int Pitch(string step, string octave)
        {
            // C4 is 28 and B3 is 27, so step numbers stay consecutive across octave boundaries.
            return "CDEFGAB".IndexOf(step) + int.Parse(octave) * 7;
        }

        public Beat GetBeat()
        {
            return beat;
        }

        public List<Measure> GetMeasureList()
        {
            return measureList;
        }
    }
}
