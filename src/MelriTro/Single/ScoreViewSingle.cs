/*
 * Builds a screen-sized canvas under a parent object, then spawns one falling, colliding object
 * per note in a score. The constructor creates the canvas, so OnDrawMeasure can be called any time
 * after construction. Each note object is named from its pitch and enharmonic spelling and placed
 * at a random x. NoteMoveSingle makes it fall, and a MeasureViewSingle draws the note into it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelriTro.DrawSymbol;
using MelriTro.Util;
using Random = System.Random;

namespace MelriTro.Single
{
    public class ScoreViewSingle
    {
        List<Measure> _scoreList;

        GameObject _parentObject;

        // List of sceen dimensions [0]-width [1]-height.
        private List<float> _screenSize;

        private GameObject paragraphObject;
 

        private string[] pitch_name = { "C", "D", "E", "F", "G", "A", "B" };

        ParamsGetter _paramsGetter = ParamsGetter.GetInstance();
        CommonParams _commonParams = CommonParams.GetInstance();
        /// <summary>
        /// A single generator is shared by all spawned notes for their x positions.
        /// </summary>
        Random rand = new Random();

        public ScoreViewSingle(List<Measure> scoreList, GameObject parentObject, List<float> screenSize)
        {
            this._parentObject = parentObject;
            this._scoreList = scoreList;
            this._screenSize = screenSize;
            Init();
        }

        // Initialize the sceen.
        void Init()
        {
            OnDraw();
        }

        private void OnDraw()
        {
            // create paragraph
            string objParagraphName = "Paragraph" + 1;
            paragraphObject = new GameObject(objParagraphName);

            // set the relationship between paragraph and canvas
            Transform parentTransform = _parentObject.transform;
            // Adding a Canvas also gives the object a RectTransform, which the GetComponent call
            // below relies on.
            paragraphObject.AddComponent(typeof(Canvas));
            paragraphObject.transform.SetParent(parentTransform);

            // set the properties of paragraph
            RectTransform rectTransform = paragraphObject.GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3(1, 1, 1);
            rectTransform.localPosition = new Vector3(0, 0, 0);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.sizeDelta = new Vector2(_screenSize[0], _screenSize[1]);
        }


        /// <summary>
        /// Draws from the list passed in, not the one stored by the constructor. Every note in
        /// either staff of every group gets its own object, and other symbols are skipped.
        /// </summary>
        public void OnDrawMeasure(List<Measure> _scoreList)
        {

            for (int i = 0; i < _scoreList.Count; i++)
            {
                for (int j = 0; j < _scoreList[i].GetMeasureSymbolList().Count; j++)
                {
                    // Display notes in *HIGH* staff area
                    List<Symbol> symbolListHigh = _scoreList[i].GetMeasureSymbolList()[j][0];
                    for (int k = 0; k < symbolListHigh.Count; k++)
                    {
                        if (symbolListHigh[k].GetType() != SymbolType.None && symbolListHigh[k] is Note)
                        {
                            string noteObjectName = getNoteObjectName((Note)symbolListHigh[k]);
                            GameObject obj = DrawMeasure(noteObjectName, paragraphObject, i);
                            MeasureViewSingle musicView = new MeasureViewSingle(_scoreList[i], obj, _scoreList[0].GetHead()[0], _scoreList[0].GetHead()[1]);
                            // The id joins the group index and the 1-based symbol position, so the
                            // first note of group 2 gets "21". The true argument marks the high
                            // staff.
                            musicView.OnDrawHigh(symbolListHigh[k], j + "" + (k + 1), true);
                        }
                    }

                    // Display notes in *LOW* staff area
                    List<Symbol> symbolListLow = _scoreList[i].GetMeasureSymbolList()[j][1];
                    for (int l = 0; l < symbolListLow.Count; l++)
                    {
                        if (symbolListLow[l].GetType() != SymbolType.None && symbolListLow[l] is Note)
                        {
                            string noteObjectName = getNoteObjectName((Note)symbolListLow[l]);
                            GameObject obj = DrawMeasure(noteObjectName, paragraphObject, i);
                            MeasureViewSingle musicView = new MeasureViewSingle(_scoreList[i], obj, _scoreList[0].GetHead()[0], _scoreList[0].GetHead()[1]);
                            // The low staff uses the same OnDrawHigh call, with false as the last
                            // argument.
                            musicView.OnDrawHigh(symbolListLow[l], j + "" + (l + 1), false);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Builds the name from step, accidental marker and octave, ending each part with "*", and
        /// appends the enharmonic spelling for sharps and flats. C sharp 4 gives "C#4*D$4*", E
        /// sharp 4 gives "E#4*F4*", B sharp 4 gives "B#4*C5*", D flat 4 gives "D$4*C#4*" and C flat
        /// 4 gives "C$4*B3*". Any other accidental text leaves the name empty.
        /// </summary>
        private string getNoteObjectName(Note note)
        {
            string objName = "";

            if (note.GetAccidental().Equals("sharp"))
            {
                // sharp case 
                objName = note.GetStep() + "#" + note.GetOctave() + "*";
                if (note.GetStep().Equals("E"))
                {
                    objName += "F" + note.GetOctave() + "*";
                }
                else if (note.GetStep().Equals("B"))
                {
                    // B sharp is spelled as C of the next octave, so the converted octave is
                    // raised by one.
                    objName += "C" + (Convert.ToInt32(note.GetOctave()) + 1) + "*";
                }
                else
                {
                    // Next pitch is a flat
                    objName += pitch_name[Array.IndexOf(pitch_name, note.GetStep()) + 1] + "$" + note.GetOctave() + "*";
                }
            }
            else if (note.GetAccidental().Equals("flat"))
            {
                // flat case 
                objName = note.GetStep() + "$" + note.GetOctave() + "*";
                if (note.GetStep().Equals("F"))
                {
                    objName += "E" + note.GetOctave() + "*";
                }
                else if (note.GetStep().Equals("C"))
                {
                    objName += "B" + (Convert.ToInt32(note.GetOctave()) - 1) + "*";
                }
                else
                {
                    // Next pitch is a sharp
                    objName += pitch_name[Array.IndexOf(pitch_name, note.GetStep()) - 1] + "#" + note.GetOctave() + "*";
                }
            }
            else if (note.GetAccidental().Equals(""))
            {
                objName = note.GetStep() + note.GetOctave() + "*";
            }

            return objName;
        }

        /// <summary>
        /// Creates a tagged note object at double scale under the canvas. It gets NoteMoveSingle
        /// for falling, plus a gravity-free Rigidbody2D and a solid horizontal capsule collider so
        /// it collides with other bodies.
        /// </summary>
        private GameObject DrawMeasure(string objName, GameObject paragraphObject, int iValue)
        {
            Vector3 newChildGameObjectPosition = new Vector3();
            GameObject measureObject = new GameObject(objName);
            // The tag must be defined in the project's tag list, or the assignment throws.
            measureObject.tag = "PlayNoteSingeOne";
            Transform childTransform = measureObject.transform;
            childTransform.SetParent(paragraphObject.transform);
            childTransform.localScale = new Vector3(2f, 2f, 2f);
            // Random.Next excludes its upper bound, so a width of 1080 gives x from -540 to 283.
            newChildGameObjectPosition.x = rand.Next((int)-(_screenSize[0] / 2), (int)((_screenSize[0] / 2) - 256));
            // The y value is computed from the width: a width of 1080 gives 160.
            newChildGameObjectPosition.y = (_screenSize[0] / 2) - 380;
            RectTransform rectTransform = measureObject.AddComponent<RectTransform>();
            rectTransform.anchorMax = new Vector2(0.5f, 1);
            rectTransform.anchorMin = new Vector2(0.5f, 1);
            measureObject.transform.localPosition = newChildGameObjectPosition;
            measureObject.AddComponent(typeof(NoteMoveSingle));
            Rigidbody2D rb = measureObject.AddComponent<Rigidbody2D>();
            CapsuleCollider2D cc = measureObject.AddComponent<CapsuleCollider2D>();
            // Zero gravity keeps physics from pulling the note, leaving NoteMoveSingle to move it.
            rb.gravityScale = 0f;
            cc.isTrigger = false;
            cc.size = new Vector2(190, 190);
            cc.offset = new Vector2(50, 242);
            cc.direction = CapsuleDirection2D.Horizontal;
            return measureObject;
        }

    }

}
