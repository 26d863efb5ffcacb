/*
 * Converts a frequency to the nearest MIDI note plus a cents offset. It also converts a MIDI note
 * to a name, spelled with sharps or with $ flats, with an optional octave.
 */
using System;

public static class PitchDsp {
    static readonly string[] sharpNames = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };
    //降号用"$"，与音符对象名一致
    static readonly string[] flatNames = { "C", "D$", "D", "E$", "E", "F", "G$", "G", "A$", "A", "B$", "B" };

    //A4 = 440Hz = MIDI 69
    public static void PitchToMidiNote(float hz, out int midiNote, out int cents) {
        // 450 Hz gives 69 + 12·log2(450/440) ≈ 69.39, so the note is 69 and cents is 39; cents
        // stays between -50 and 50.
        double note = 69 + 12 * Math.Log(hz / 440.0, 2);
        midiNote = (int)Math.Round(note);
        cents = (int)Math.Round((note - midiNote) * 100);
    }

    //C4 = MIDI 60
    public static string GetNoteName(int midiNote, bool sharps, bool showOctave) {
        string name = (sharps ? sharpNames : flatNames)[midiNote % 12];
        // MIDI 61 with sharps off and the octave shown gives D$4: 61 % 12 = 1 and 61 / 12 - 1 = 4.
        return showOctave ? name + (midiNote / 12 - 1) : name;
    }
}
