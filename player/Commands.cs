/*
 * Runs one typed command against the engine and prints the result. Execute splits the verb from
 * its arguments, runs the engine for some seconds, dumps the scene through Show, or passes actions
 * to Act. Exceptions become error lines, and the engine's new log lines follow every command. Act
 * steps a frame, finds its target by the longest path prefix, checks the needed component, acts
 * and steps again.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro.Player
{
    /// <summary>
    /// Typed commands, one a line: click PATH, toggle PATH on|off, slider PATH VALUE, type PATH TEXT,
    /// wait SECONDS, show, quit. A player's action comes after one frame and is followed by another.
    /// </summary>
    public static class Commands
    {
        /// <summary>Runs one line and writes its output and the new log lines; false after quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            line = line.Trim();
            int sp = line.IndexOf(' ');
            // Only the first space splits verb from arguments: "slider Canvas/Speed Slider 3"
            // gives cmd "slider" and rest "Canvas/Speed Slider 3".
            string cmd = sp < 0 ? line : line[..sp], rest = sp < 0 ? "" : line[(sp + 1)..].Trim();
            try
            {
                // The invariant culture parses "0.5" the same on every locale; a bad number throws
                // and the catch reports it.
                if (cmd == "wait") EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                else if (cmd == "show") Show(output);
                else if (cmd is "click" or "toggle" or "slider" or "type") Act(cmd, rest, output);
                else if (cmd != "quit" && cmd != "" && !cmd.StartsWith("#")) output.WriteLine("error: unknown command " + cmd);
            }
            catch (System.Exception e)
            {
                output.WriteLine("error: " + e.Message);
            }
            // Log lines are printed even after an error; only quit makes Execute return false.
            foreach (var l in EngineHost.NewLog()) output.WriteLine(l);
            return cmd != "quit";
        }

        static void Act(string cmd, string rest, TextWriter output)
        {
            EngineHost.Step();
            // 路径可含空格：取能找到物体的最长前缀，其余为参数
            GameObject go = null;
            int i = rest.Length;
            while (i > 0 && !(go = GameObject.Find(rest[..i]))) i = rest.LastIndexOf(' ', i - 1);
            string arg = go ? rest[i..].Trim() : "";
            var toggle = go ? go.GetComponent<Toggle>() : null;
            var slider = go ? go.GetComponent<Slider>() : null;
            var text = go ? go.GetComponent<Text>() : null;
            bool on = arg == "on";
            float v = 0;
            if (!go) output.WriteLine("error: no active object at " + rest);
            else if (cmd == "toggle" && (toggle == null || !on && arg != "off")) output.WriteLine("error: toggle needs a toggle and on|off");
            else if (cmd == "slider" && (slider == null || !float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out v))) output.WriteLine("error: slider needs a slider and a number");
            else if (cmd == "type" && text == null) output.WriteLine("error: no text at " + rest);
            else
            {
                // A toggle is clicked only when its state differs, so asking for its current state
                // does nothing; an inactive or non-interactable slider is left as it is, with no
                // error.
                if (cmd == "click" || cmd == "toggle" && toggle.isOn != on) EngineHost.Click(go);
                else if (cmd == "slider" && slider.isActiveAndEnabled && slider.interactable) slider.value = v;
                else if (cmd == "type") text.text = arg;
                EngineHost.Step();
                if (cmd == "toggle" && toggle.isOn != on) output.WriteLine("error: the toggle stays " + (on ? "off" : "on"));
            }
        }

        /// <summary>Every active text, button, toggle, slider, filled or drawn image, animator and
        /// popup; the notes under Paragraph1 with their height above the bottom bar.</summary>
        static void Show(TextWriter output)
        {
            var bar = GameObject.Find("Canvas/Bottom Bar")?.GetComponent<BoxCollider2D>();
            foreach (var g in EngineHost.AllSceneObjects())
            {
                var p = g.transform.parent;
                if (p && p.name == "Paragraph1")
                {
                    var c = g.GetComponent<CapsuleCollider2D>();
                    // Capsule bottom minus bar top in world y, divided by the bar parent's scale
                    // to give canvas units: 0.5 minus -1.0 at scale 0.01 gives 150.
                    if (c && bar) output.WriteLine("note " + g.name + " height " + (int)System.Math.Round((Edge(c, c.size.y, -1) - Edge(bar, bar.size.y, 1)) / bar.transform.parent.lossyScale.y));
                }
                while (p && p.name != "Paragraph1") p = p.parent;
                // Objects at any depth under Paragraph1 are skipped here.
                if (p) continue;
                var s = new List<string> { EngineHost.PathOf(g) };
                if (g.GetComponent<Text>() is Text t && t.enabled) s.Add("= \"" + t.text.Replace("\n", "\\n") + "\"");
                if (g.GetComponent<Button>() != null) s.Add("[button]");
                if (g.GetComponent<Toggle>() is Toggle tg) s.Add(tg.isOn ? "[on]" : "[off]");
                if (g.GetComponent<Slider>() is Slider sl) s.Add("[slider " + sl.value + "]");
                if (g.GetComponent<Image>() is Image im)
                {
                    if (im.fillAmount < 1) s.Add("[fill " + im.fillAmount.ToString("0.00") + "]");
                    if (im.sprite) s.Add("[sprite " + (im.sprite.name ?? im.sprite.texture?.width + "x" + im.sprite.texture?.height) + "]");
                }
                if (g.GetComponent<Animator>() is Animator an && an.State != "") s.Add("[" + an.State + "]");
                if (g.GetComponent<Popup>() != null) s.Add("[popup]");
                if (s.Count > 1) output.WriteLine(string.Join(" ", s));
            }
        }

        /// <summary>
        /// World y of a collider's top (side 1) or bottom (side -1): position 2, offset 0, size 100
        /// and scale 0.01 give 2.5 for the top.
        /// </summary>
        static float Edge(Collider2D c, float size, int side) => c.transform.position.y + (c.offset.y + side * size / 2) * c.transform.lossyScale.y;
    }
}
