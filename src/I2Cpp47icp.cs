/*
 * Watches the 7icp site in the browser's first tab. Read turns the api/user answer into sign-in
 * flags, which MonitorSignIn maps to alert text. StartMonitor polls api/reports each second and
 * hands each new name that passes the control page's keyword lists, with the user id and city, to
 * a callback.
 */
using Newtonsoft.Json.Linq;
using PuppeteerSharp;

namespace I2CCMD;

public class I2Cpp47icp : I2Cpp {
    public IPage page;
    public bool SignIn;
    public bool QJ;
    public bool JKcity;
    int userid;
    Action exitAct;

    public I2Cpp47icp(Action act) {
        exitAct = act;
        // The window's first, empty tab becomes the 7icp tab.
        page = Open(browser.PagesAsync().Result[0], "ICP_URL", "https://www.7icp.example/");
    }

    public void checkWindow() {
        page.Close += (s, e) => Task.Run(exitAct);
        Read().Wait();
    }

    async Task Read() {
        try {
            // Any failure lands in the catch and clears only SignIn; userid, QJ and JKcity keep
            // the values of the last good read.
            var user = JObject.Parse(await Fetch(page, "api/user"));
            userid = (int)user["id"];
            QJ = (string)user["edition"] == "旗舰版";
            JKcity = (int)user["city"] != 0;
            SignIn = true;
        } catch {
            // Signed out, or the tab is not on the site.
            SignIn = false;
        }
    }

    public void MonitorSignIn(Func<string, int> func, bool loop) {
        MonitorAlert(Read, () => !SignIn ? "7icp 未登录；" : !QJ ? "只支持7icp的旗舰版" : "", func, loop);
    }

    public void StartMonitor(Func<int, string, int, int> fun) {
        _ = Task.Run(async () => {
            var last = 0;
            while (true) {
                await Task.Delay(1000);
                JArray reports;
                try {
                    reports = JArray.Parse(await Fetch(page, "api/reports?after=" + last));
                } catch {
                    // Signed out, or the tab is not on the site: the sign-in alert tells it.
                    continue;
                }
                foreach (var report in reports) {
                    // last moves past every report, filtered or not, so a skipped name is not
                    // asked for again.
                    last = (int)report["id"];
                    var name = (string)report["name"];
                    var cp = I2Ccmd.i2Cpp4cp;
                    // Ignore wins: with IgnoreKey [忽略], 忽略的科技有限公司 is dropped. An empty OnlyKey
                    // lets every other name through.
                    if (!cp.IgnoreKey.Any(name.Contains) && (!cp.OnlyKey.Any() || cp.OnlyKey.Any(name.Contains))) {
                        fun(userid, name, (int)report["city"]);
                    }
                }
            }
        });
    }
}
