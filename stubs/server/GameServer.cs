// Stands in for the game's HTTP server: the /dpapi/ calls of src/MelriTro/Http, members and rounds
// in memory, the apk of the newest version and files under /files/ for GET, on 127.0.0.1 only.
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MelriTro.Server;

public class Member { public string id, nickName, openId, headImgUrl, appleUserId; }

class NoLifetime : IHostLifetime
{
    public Task WaitForStartAsync(CancellationToken c) => Task.CompletedTask;
    public Task StopAsync(CancellationToken c) => Task.CompletedTask;
}

record Round(string Member, int Level, int Score, int Combo, int RightNote, int ErrorNote, DateTime PlayDate);

public sealed class GameServer : IDisposable
{
    WebApplication app;
    /// <summary>The game's base URL, e.g. http://127.0.0.1:8181/melritroapi/</summary>
    public string Url;

    public void Dispose() => app.DisposeAsync().AsTask().Wait();

    /// <summary>Listens on 127.0.0.1:port (0 = any free port) until disposed.</summary>
    public static GameServer Start(int port, string version = "1.1.0", string apk = null, string content = "", int enforced = 0, string files = null)
    {
        var members = new List<Member>();
        var tokens = new Dictionary<string, Member>();
        var rounds = new List<Round>();
        byte[] apkBytes = apk == null ? Encoding.UTF8.GetBytes("apk " + version + "\n") : File.ReadAllBytes(apk);
        var json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        // 不接管进程的 Ctrl+C/SIGTERM（在测试或游戏进程里运行时）
        builder.Services.AddSingleton<IHostLifetime, NoLifetime>();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        var app = builder.Build();
        app.Run(async ctx =>
        {
            string p = ctx.Request.Path.Value;
            int i;
            // GET 的安装包和文件
            if (p.Contains("/apk/")) { await ctx.Response.Body.WriteAsync(apkBytes); return; }
            string file = files == null || (i = p.IndexOf("/files/")) < 0 ? null : Path.GetFullPath(Path.Combine(files, p[(i + 7)..]));
            if (File.Exists(file)) { await ctx.Response.SendFileAsync(file); return; }
            IFormCollection form = null;
            // 空的或不是表单的请求体当作没有参数
            try { form = await ctx.Request.ReadFormAsync(); } catch (Exception) { }
            string Param(string k) { string v = form?[k].ToString(); return v == "" ? null : v; }
            object Ok(object r) => new { success = true, message = "", result = r };
            object No(string m) => new { success = false, message = m, result = (object)null };
            // 缺少必填参数时返回其名
            string Miss(params string[] k) => k.FirstOrDefault(x => Param(x) == null);
            object Need(Func<object> f, params string[] k) => Miss(k) is string m ? No("缺少参数" + m) : f();
            object AddRound(string member) => Need(() =>
            {
                if (!int.TryParse(Param("level"), out int l) | !int.TryParse(Param("score"), out int s) | !int.TryParse(Param("combo"), out int c)
                    | !int.TryParse(Param("rightNote"), out int r) | !int.TryParse(Param("errorNote"), out int e)
                    | !DateTime.TryParseExact(Param("playDate"), "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, 0, out DateTime d))
                    return No("参数格式错误");
                rounds.Add(new Round(member, l, s, c, r, e, d));
                return Ok(null);
            }, "playType", "level", "score", "combo", "rightNote", "errorNote", "playDate");
            string route = (i = p.IndexOf("/dpapi/")) < 0 ? "" : p[(i + 7)..];
            string token = ctx.Request.Headers["X-Access-Token"].ToString();
            object answer;
            lock (rounds)
            {
                tokens.TryGetValue(token, out Member me);
                var mine = rounds.Where(x => x.Member == me?.id);
                if (me == null && (route is "member/logout" or "member/getCacheData" or "member/lastTenSingleData"
                    or "single/add" or "single/getLevelAndScore" or "single/getMaxRightByLevel"))
                {
                    ctx.Response.StatusCode = 401;
                    answer = No("Token失效，请重新登录");
                }
                else answer = route switch
                {
                    "member/registerWx" => Need(() =>
                    {
                        var m = members.Find(x => x.openId == Param("openId"));
                        if (m == null) members.Add(m = new Member { id = members.Count + 1 + "", openId = Param("openId") });
                        m.nickName = Param("nickName") ?? m.nickName;
                        m.headImgUrl = Param("headImgUrl") ?? m.headImgUrl;
                        return Ok(new { m.openId });
                    }, "wechatOnlyCode", "openId"),
                    "member/registerApple" => Need(() =>
                    {
                        var m = members.Find(x => x.appleUserId == Param("appleUserId"));
                        if (m == null) members.Add(m = new Member { id = members.Count + 1 + "", appleUserId = Param("appleUserId") });
                        m.nickName = Param("nickName") ?? m.nickName;
                        return Ok(new { m.appleUserId });
                    }, "appleUserId", "identityToken", "authorizationCode"),
                    "member/loginOAuth" => Need(() =>
                    {
                        var m = members.Find(x => (Param("loginType") == "1" ? x.openId : Param("loginType") == "2" ? x.appleUserId : null) == Param("oauthId"));
                        if (m == null) return No("用户不存在，请先注册");
                        string t = Guid.NewGuid().ToString("N");
                        tokens[t] = m;
                        return Ok(new { token = t, member = m });
                    }, "oauthId", "loginType", "androidOrIos"),
                    "member/logout" when tokens.Remove(token) => Ok(null),
                    "member/getCacheData" => Ok(me),
                    "member/lastTenSingleData" => !mine.Any() ? Ok(null) : Ok(Enumerable.Reverse(mine.ToList()).OrderByDescending(x => x.PlayDate).Take(10)
                        .Select(x => new { createDate = x.PlayDate.ToString("yyyy-MM-dd HH:mm:ss"), level = x.Level, rightNote = x.RightNote, errorNote = x.ErrorNote, combo = x.Combo, score = x.Score })),
                    "single/add" => AddRound(me.id),
                    "single/getLevelAndScore" => Ok(new { maxLevel = mine.Max(x => (int?)x.Level), sumScore = mine.Sum(x => x.Score), sumCount = mine.Count(), sumRightNote = mine.Sum(x => x.RightNote) }),
                    "single/getMaxRightByLevel" => !int.TryParse(Param("level"), out int l) ? No("缺少参数level")
                        : Ok(new { maxRight = mine.Where(x => x.Level == l).Max(x => (int?)x.RightNote), level = l }),
                    "member/addFirstOpenAppLog" => Need(() => Ok(null), "deviceUniqueIdentifier"),
                    "single/addSingleNoSign" => AddRound(null),
                    "dpFeedback/add" => Need(() => Ok(null), "memberId", "content"),
                    "apkupdate/version" => Need(() => Ok(new { version, apkUrl = $"http://{ctx.Request.Host}/apk/MelriTro-{version}.apk", apkSize = Math.Round(apkBytes.Length / 1048576.0, 2), enforced, content }), "version", "androidOrIos"),
                    _ => null
                };
            }
            if (answer == null) ctx.Response.StatusCode = 404;
            else await ctx.Response.WriteAsJsonAsync(answer, json);
        });
        app.Start();
        return new GameServer { app = app, Url = app.Urls.First() + "/melritroapi/" };
    }
}
