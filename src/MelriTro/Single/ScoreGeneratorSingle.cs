/*
 * Splits each input measure into one Measure per symbol group. For each group it deep-copies the
 * measure, keeps only that group, sets the length from the group's first staff, and takes the head
 * from the first input measure.
 */
using System.Collections.Generic;
using UnityEngine;
using MelriTro.Util;
using MelriTro.DrawSymbol;
using System;
namespace MelriTro.Single
{
    public class ScoreGeneratorSingle
    {
        private int _beats;
        private int _beatType;

        private ParamsGetter _paramsGetter = ParamsGetter.GetInstance();
        public ScoreGeneratorSingle(string beats, string beatType)
        {
            // Both strings must be integer text, or int.Parse throws.
            _beats = int.Parse(beats);
            _beatType = int.Parse(beatType);
        }

        public List<Measure> Generate(List<Measure> measureList)
        {

            List<Measure> copyMeasureList = new List<Measure>();
            for (int i = 0; i < measureList.Count; i++)
            {
                for (int j = 0; j < measureList[i].GetMeasureSymbolList().Count; j++)
                {
                    int measureLength = 0;
                    // Only staff [0] of the group is summed. For example, durations 1, 1 and 2
                    // with a unified length of 30 give 120, which becomes 40 after the subtraction
                    // below.
                    for (int k = 0; k < measureList[i].GetMeasureSymbolList()[j][0].Count; k++)
                    {
                        // The product is converted to text and parsed again, so it must print as a
                        // whole number or int.Parse throws.
                        measureLength += int.Parse((measureList[i].GetMeasureSymbolList()[j][0][k].GetDuration() * _paramsGetter.GetUnifiedLength()).ToString());
                    }

                    // set the measure length without barline
                    measureLength -= 80;

                    //Create a new object and add it to list as a new element
                    Measure measureCopy = (Measure)TransExpV2.DeepCopy(measureList[i]); // a new copy of measureList[i]
                    // The copy's symbol list is replaced with one holding only group j, so two
                    // input measures with 3 and 2 groups yield 5 output measures.
                    measureCopy.SetMeasureSymbolList(new List<List<List<Symbol>>>());
                    measureCopy.GetMeasureSymbolList().Add(measureList[i].GetMeasureSymbolList()[j]);
                    measureCopy.SetMeasureLength(measureLength);

                    // Do not change the clef!
                    measureCopy.SetHead(measureList[0].GetHead()[0], measureList[0].GetHead()[1]);
                    copyMeasureList.Add(measureCopy);
                }
            }
            return copyMeasureList;
        }

    }
}
