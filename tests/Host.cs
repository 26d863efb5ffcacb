using MelriTro.Player;
using MelriTro.Server;
using UnityEngine;
using UnityEngine.UI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelriTro.Tests;

/// <summary>The engine from a clean state, one server for the run (its URL is read once), the start's scenes and commands.</summary>
static class Host
{
    static readonly string Files = Directory.CreateTempSubdirectory().FullName;
    public static readonly GameServer Server = Boot();
    public static string Data;

    static GameServer Boot()
    {
        // 132x132 PNG header for the avatar
        var png = new byte[26];
        png[0] = 0x89; png[1] = (byte)'P'; png[19] = png[23] = 132;
        File.WriteAllBytes(Path.Combine(Files, "a.png"), png);
        var s = GameServer.Start(0, "1.1.0", content: "新版本", files: Files);
        Environment.SetEnvironmentVariable("MELRITRO_SERVER_URL", s.Url);
        return s;
    }

    public static void Env(string k, string v) => Environment.SetEnvironmentVariable(k, v);

    /// <summary>Clean engine, the start's scenes and prefabs, a new data folder (or the given one) and
    /// a new local account; loads scene 0 when home.</summary>
    public static void Fresh(bool home = true, string data = null)
    {
        _ = Server;
        EngineHost.Reset();
        Env("MELRITRO_DATA_DIR", Data = data ?? Directory.CreateTempSubdirectory().FullName);
        Env("MELRITRO_APP_VERSION", null);
        Env("MELRITRO_MIC_WAV", null);
        string id = Guid.NewGuid().ToString("N"), f = Path.Combine(Data, "account.json");
        File.WriteAllText(f, $$"""
            {"wechat": {"unionid": "u{{id}}", "province": "P", "city": "C", "openid": "wx{{id}}", "sex": "1", "nickname": "小明", "headimgurl": "{{Server.Url}}files/a.png"},
             "apple": {"user": "ap{{id}}", "token": "t", "authCode": "c", "fullName": {"firstName": "Ann", "lastName": "Lee"} } }
            """);
        Env("MELRITRO_ACCOUNT_FILE", f);
        Scenes.Register();
        if (home) EngineHost.LoadScene(0);
    }

    /// <summary>Typed commands as the player types them; none may fail or throw.</summary>
    public static string Do(params string[] lines)
    {
        var w = new StringWriter();
        foreach (var l in lines) Commands.Execute(l, w);
        var o = w.ToString();
        Assert.DoesNotContain("error:", o);
        Assert.DoesNotContain("Exception", o);
        return o;
    }

    public static string Txt(string path) => GameObject.Find(path)?.GetComponent<Text>().text;
    public static bool On(string path) => GameObject.Find(path) != null;

    public static float[] Tone(double hz, int n) =>
        Enumerable.Range(0, n).Select(i => (float)(0.5 * Math.Sin(2 * Math.PI * hz * i / 44100))).ToArray();
}
