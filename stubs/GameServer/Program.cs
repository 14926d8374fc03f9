// Stand-in for the game's PHP server (base naveCtrlr.srvUrl). State in memory; replies "NNN" or "NNN;payload".
// Start: dotnet run --project stubs/GameServer -- PORT ["app message"]   (port 0 = any free port; prints its URL)
// Pages (POST form fields -> reply):
//  GetHS.php            tName tId tAvatar tGrado tGrStar tPuntos tHsName tHsCto tHsIdUpdate -> 000 no table name | 001 bad user
//                       | 102 unchanged | 100;<CfgHS json> user in table | 101;<CfgHS json> user not in table (top 10, ordered)
//  GetAppMsg.php        tId tVer tLang -> 100;<message> when the server was started with one, else 000
//  StoreCfg.php         tCfgName tChk tUid tCfg -> 100 stored | 000 no name/check | 001 no cfg | 002 bad json | 010 name taken
//  GetCfg.php           tCfgName tChk tUid -> 100;name;check;uid;<cfg json> | 101;name;;; wrong check | 000 | 010 unknown
//  GetFriendsGroup.php  tGrupo -> 100;name;cto;grades;comodines | 001 unknown | 000 no name
//  CreateFriendsGroup.php tGrupo tCto tGrad tComod -> 100;name;cto;grades;comodines | 001 exists | 000 bad fields
//  CreateComment.php    tName tId tAvatar tGrado tPuntos tComment tWarnLevel tPrchsrId tMail -> 100 | 000 empty comment
//  SetGstats.php        every Gstats field (cfgId ...) -> 100 | 000 no cfgId
//  GetPrchsr.php (GET)  -> 100;<new 24-char purchaser id>
//  GetOwns.php          tPrchsrId tGoldens tGoldensConsum -> 100;id;goldens;pro;updateId | 001 unknown purchaser
//  GetPromo.php         tPrchsrId tCfgId tPromo tStore -> 100;id;goldens | 001 unknown purchaser | 011 no promo | 021 used
//  GetTransaccToken.php tPrchsrId tCfgId tProdId -> 100;<token> | 001 ;  CancelToken.php tPrchsrId tToken -> 100 | 001
//  GetPurchaseToken.php, PurchaseProErr.php, PurchaseNoToken.php -> 021: unpaid, no purchase is ever recorded
//  DeferrPurchase.php   tPrchsrId tProdId -> 100 | 001 ;  CancelDeferred.php tPrchsrId tProdId -> 100;id;prodId | 010 none
//  GetDeferreds.php     tPrchsrId -> 100;<deferred goldens products>;<deferred pro products>
//  GetRecoveryInfo.php  tTransacc -> 010: no purchase transaction is recorded here
using System.Text.Json;

var msg = args.Length > 1 ? args[1] : null;
var hs = new Dictionary<string, CfgHS>();
var cfgs = new Dictionary<string, string[]>();       // name -> check, uid, json
var groups = new Dictionary<string, string>();       // name -> "name;cto;grades;comodines"
var comments = new List<Dictionary<string, string>>();
var gstats = new Dictionary<string, Dictionary<string, string>>();
var prchsrs = new Dictionary<string, Prchsr>();
var tokens = new Dictionary<string, string>();       // token -> purchaser id
var hsUpdates = 0;
// Server data: promo codes -> goldens given, and whether a purchaser may use the code only once.
var promos = new Dictionary<string, (int goldens, bool once)> {
	["P1G"] = (1, false), ["P2G"] = (2, false), ["P3G"] = (3, false),   // video rewards (IapCtrlr.DoPromo1Golden)
	["00000"] = (1, false),                                               // sponsor promo (PnlCtrlAdv.promoSponsorCod)
	["LOGIC10"] = (10, true), ["LOGIC25"] = (25, true),
};
int[] goldensProds = { 1, 2 };                       // store product ids (PnlCtrlAdv.ixBdToProdIx); the others are pro

var builder = WebApplication.CreateBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
app.Urls.Add("http://127.0.0.1:" + (args.Length > 0 ? args[0] : "0"));

void Page(string page, Func<Func<string, string>, string> answer) =>
	app.MapPost("/" + page, async (HttpRequest r) => {
		var f = await r.ReadFormAsync();
		lock (hs) return Results.Text(answer(k => f[k].ToString().Trim()));
	});

Page("GetHS.php", f => {
	if (f("tHsName") == "") return "000";
	var me = new HsReg { uName = f("tName"), uid = f("tId"), sAvatar = f("tAvatar") };
	if (me.uName == "" || me.uid == "" || !int.TryParse(f("tGrado"), out me.nGrado) || !int.TryParse(f("tGrStar"), out me.nGrStar)
		|| !int.TryParse(f("tPuntos"), out me.nPuntos) || !int.TryParse(f("tHsCto"), out var cto)) return "001";
	var key = f("tHsName") + ";" + cto;
	if (!hs.TryGetValue(key, out var t)) hs[key] = t = new CfgHS { hsName = f("tHsName"), qCto = cto };
	var before = JsonSerializer.Serialize(t.score, Json.Opt);
	var old = t.score.FirstOrDefault(s => s.uid == me.uid);
	if (old == null || old.nPuntos <= me.nPuntos)
		t.score = t.score.Where(s => s.uid != me.uid).Append(me)
			.OrderByDescending(s => s.nPuntos).ThenByDescending(s => s.nGrado).ThenByDescending(s => s.nGrStar).Take(10).ToList();
	bool changed = JsonSerializer.Serialize(t.score, Json.Opt) != before;
	if (changed) t.idUpdate = ++hsUpdates;
	if (!changed && f("tHsIdUpdate") == t.idUpdate.ToString()) return "102";
	return (t.score.Any(s => s.uid == me.uid) ? "100;" : "101;") + JsonSerializer.Serialize(t, Json.Opt);
});

Page("GetAppMsg.php", f => string.IsNullOrEmpty(msg) ? "000" : "100;" + msg);

Page("StoreCfg.php", f => {
	if (f("tCfgName") == "" || f("tChk") == "") return "000";
	if (f("tCfg") == "") return "001";
	try { JsonDocument.Parse(f("tCfg")); } catch (JsonException) { return "002"; }
	if (cfgs.TryGetValue(f("tCfgName"), out var c) && c[1] != f("tUid")) return "010";
	cfgs[f("tCfgName")] = new[] { f("tChk"), f("tUid"), f("tCfg") };
	return "100";
});

Page("GetCfg.php", f => {
	if (f("tCfgName") == "") return "000";
	if (!cfgs.TryGetValue(f("tCfgName"), out var c)) return "010";
	if (c[0] != f("tChk")) return "101;" + f("tCfgName") + ";;;";
	return "100;" + f("tCfgName") + ";" + string.Join(";", c);
});

Page("GetFriendsGroup.php", f => f("tGrupo") == "" ? "000" : groups.TryGetValue(f("tGrupo"), out var g) ? "100;" + g : "001");

Page("CreateFriendsGroup.php", f => {
	if (f("tGrupo") == "" || !int.TryParse(f("tCto"), out var cto) || !int.TryParse(f("tGrad"), out var grad)
		|| !int.TryParse(f("tComod"), out var comod)) return "000";
	if (groups.ContainsKey(f("tGrupo"))) return "001";
	groups[f("tGrupo")] = f("tGrupo") + ";" + cto + ";" + grad + ";" + comod;
	return "100;" + groups[f("tGrupo")];
});

Page("CreateComment.php", f => {
	if (f("tComment") == "") return "000";
	comments.Add(new[] { "tName", "tId", "tAvatar", "tGrado", "tPuntos", "tComment", "tWarnLevel", "tPrchsrId", "tMail" }.ToDictionary(k => k, f));
	return "100";
});

app.MapPost("/SetGstats.php", async (HttpRequest r) => {
	var f = await r.ReadFormAsync();
	lock (hs) {
		if (f["cfgId"].ToString() == "") return Results.Text("000");
		gstats[f["cfgId"].ToString()] = f.ToDictionary(kv => kv.Key, kv => kv.Value.ToString());
		return Results.Text("100");
	}
});

app.MapGet("/GetPrchsr.php", () => {
	lock (hs) {
		var id = Guid.NewGuid().ToString("N").Substring(0, 24);
		prchsrs[id] = new Prchsr();
		return Results.Text("100;" + id);
	}
});

Page("GetOwns.php", f => {
	if (!prchsrs.TryGetValue(f("tPrchsrId"), out var p)) return "001";
	if (int.TryParse(f("tGoldensConsum"), out var used) && used > 0) {
		p.goldens = Math.Max(0, p.goldens - used);
		p.updateId++;
	}
	return "100;" + f("tPrchsrId") + ";" + p.goldens + ";0;" + p.updateId;   // pro 0: no purchase is ever recorded
});

Page("GetPromo.php", f => {
	if (!prchsrs.TryGetValue(f("tPrchsrId"), out var p)) return "001";
	if (!promos.TryGetValue(f("tPromo"), out var pr)) return "011";
	if (pr.once && !p.promosUsed.Add(f("tPromo"))) return "021";
	p.goldens += pr.goldens;
	p.updateId++;
	return "100;" + f("tPrchsrId") + ";" + pr.goldens;
});

Page("GetTransaccToken.php", f => {
	if (!prchsrs.ContainsKey(f("tPrchsrId"))) return "001";
	var token = Guid.NewGuid().ToString("N");
	tokens[token] = f("tPrchsrId");
	return "100;" + token;
});

Page("CancelToken.php", f => tokens.TryGetValue(f("tToken"), out var id) && id == f("tPrchsrId") && tokens.Remove(f("tToken")) ? "100" : "001");

foreach (var page in new[] { "GetPurchaseToken.php", "PurchaseProErr.php", "PurchaseNoToken.php" })
	Page(page, f => "021");

Page("DeferrPurchase.php", f => {
	if (!prchsrs.TryGetValue(f("tPrchsrId"), out var p) || !int.TryParse(f("tProdId"), out var prod)) return "001";
	p.deferred.Add(prod);
	return "100";
});

Page("CancelDeferred.php", f => prchsrs.TryGetValue(f("tPrchsrId"), out var p) && int.TryParse(f("tProdId"), out var prod)
	&& p.deferred.Remove(prod) ? "100;" + f("tPrchsrId") + ";" + prod : "010");

Page("GetDeferreds.php", f => {
	if (!prchsrs.TryGetValue(f("tPrchsrId"), out var p)) return "001";
	int g = p.deferred.Count(goldensProds.Contains);
	return "100;" + g + ";" + (p.deferred.Count - g);
});

Page("GetRecoveryInfo.php", f => "010");

app.Start();
Console.WriteLine("GameServer listening on " + app.Urls.First());
app.WaitForShutdown();

class HsReg { public string uName, uid, sAvatar; public int nGrado, nGrStar, nPuntos; }
class CfgHS { public string hsName; public int qCto, idUpdate; public List<HsReg> score = new(); }
class Prchsr { public int goldens, updateId; public HashSet<string> promosUsed = new(); public List<int> deferred = new(); }
static class Json { public static readonly JsonSerializerOptions Opt = new() { IncludeFields = true }; }
