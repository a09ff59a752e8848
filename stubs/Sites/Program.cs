// Stand-in for the two outside web sites that I2CCMD drives, the 7icp lead site (/icp/) and ONE CRM (/crm/):
// not the real services. One account per site, all state in memory.
namespace Sites;

public record Report(int id, string name, int city);

public static class Program {
    public static void Main(string[] args) {
        var app = WebApplication.Create(args);
        Dictionary<string, object> icpUser = null;
        string crmUser = null;
        var reports = new List<Report>();
        var customers = new List<Dictionary<string, string>>();

        IResult Page(string title, string state, string fields) => Results.Content(
            $"<!doctype html><meta charset=utf-8><title>{title}</title><p>{state}</p>" +
            $"<form method=post action=login>{fields}<button>登录</button></form><a href=logout>退出</a>", "text/html; charset=utf-8");

        app.MapGet("/icp/", () => Page("7icp", icpUser == null ? "未登录" : $"已登录：{icpUser["id"]} {icpUser["edition"]} {icpUser["city"]}",
            "id <input name=id value=7> 版本 <select name=edition><option>旗舰版</option><option>标准版</option></select> 城市 <input name=city value=1101>"));
        app.MapPost("/icp/login", async (HttpContext c) => {
            var f = await c.Request.ReadFormAsync();
            icpUser = new() { ["id"] = int.Parse(f["id"]), ["edition"] = f["edition"].ToString(), ["city"] = int.Parse(f["city"]) };
            return Results.Redirect("/icp/");
        });
        app.MapGet("/icp/logout", () => { icpUser = null; return Results.Redirect("/icp/"); });
        app.MapGet("/icp/api/user", () => icpUser == null ? Results.Unauthorized() : Results.Json(icpUser));
        app.MapPost("/icp/api/report", async (HttpContext c) => {
            var f = await c.Request.ReadFormAsync();
            lock (reports) {
                var report = new Report(reports.Count + 1, f["name"], int.Parse(f["city"]));
                reports.Add(report);
                return Results.Json(report);
            }
        });
        app.MapGet("/icp/api/reports", (int after) => {
            lock (reports) {
                return icpUser == null ? Results.Unauthorized() : Results.Json(reports.Where(r => r.id > after).ToList());
            }
        });

        app.MapGet("/crm/", () => Page("ONE CRM", crmUser == null ? "未登录" : "已登录：" + crmUser, "用户 <input name=user value=crm>"));
        app.MapPost("/crm/login", async (HttpContext c) => {
            crmUser = (await c.Request.ReadFormAsync())["user"];
            return Results.Redirect("/crm/");
        });
        app.MapGet("/crm/logout", () => { crmUser = null; return Results.Redirect("/crm/"); });
        app.MapGet("/crm/api/user", () => crmUser == null ? Results.Unauthorized() : Results.Json(new { user = crmUser }));
        app.MapPost("/crm/api/verify", async (HttpContext c) => {
            var f = await c.Request.ReadFormAsync();
            lock (customers) {
                if (crmUser == null) {
                    return Results.Unauthorized();
                }
                if (customers.Any(x => x["name"] == f["name"])) {
                    return Results.Text("已存在");
                }
                customers.Add(f.ToDictionary(x => x.Key, x => x.Value.ToString()));
                return Results.Text("录入成功");
            }
        });
        app.MapGet("/crm/api/customers", () => {
            lock (customers) {
                return Results.Json(customers.ToList());
            }
        });
        app.Run();
    }
}
