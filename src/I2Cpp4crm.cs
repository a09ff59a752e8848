/*
 * Drives the CRM in a new tab. Read sets SignIn by whether api/user answers 200. verifyName maps a
 * 7icp city to the CRM's province and city ids and posts the lead to api/verify after a per-user
 * delay. It then passes "name answer" to the function given to SetFunc, so SetFunc must come
 * first.
 */
using Newtonsoft.Json;
using PuppeteerSharp;

namespace I2CCMD;

public class I2Cpp4crm : I2Cpp {
    // 7icp's region cache and the CRM's global cache: the same city stands under other ids in each.
    static readonly Dictionary<int, Province> region = Load<Dictionary<int, Province>>("region.json");
    static readonly BDRegionData[] bdregion = Load<BDRegionData[]>("bdregion.json");
    public IPage page;
    public bool SignIn;
    Action exitAct;
    Func<string, int> log;
    int delay;

    public I2Cpp4crm(Action act) {
        exitAct = act;
        page = Open(browser.NewPageAsync().Result, "CRM_URL", "https://crm.one.example/");
    }

    static T Load<T>(string file) {
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)));
    }

    public void SetFunc(Func<string, int> func) {
        log = func;
    }

    public void checkWindow() {
        page.Close += (s, e) => Task.Run(exitAct);
        Read().Wait();
    }

    async Task Read() {
        try {
            await Fetch(page, "api/user");
            SignIn = true;
        } catch {
            SignIn = false;
        }
    }

    public void MonitorSignin(Func<string, int> func) {
        MonitorAlert(Read, () => SignIn ? "" : "ONE CRM 未登录；", func, true);
    }

    public void initDelay(int userid) {
        // Seeded with the user id, so one user gets the same wait of 0 to 999 ms each time. Before
        // this call the delay is 0.
        delay = new Random(userid).Next(1000);
    }

    public void verifyName(int userid, string name, int cityid, string remark) {
        _ = Task.Run(async () => {
            await Task.Delay(delay);
            // A city id found in no province, or a city name missing from bdregion, posts 0 for
            // both ids. In the tests, 7icp city 3301 reaches the CRM as province 15, city 1158.
            var cityName = region.Values.SelectMany(p => p.Cities.Values).FirstOrDefault(c => c.CityId == cityid)?.CityName;
            var bd = bdregion.FirstOrDefault(r => r.cityName == cityName);
            string answer;
            try {
                answer = await Fetch(page, "api/verify", new Dictionary<string, string>() {
                    ["name"] = name,
                    ["province"] = (bd?.provinceId ?? 0).ToString(),
                    ["city"] = (bd?.cityId ?? 0).ToString(),
                    ["user"] = userid.ToString(),
                    ["remark"] = remark
                });
            } catch (Exception e) {
                // A failed call logs the exception's message in place of the CRM's answer.
                answer = e.Message;
            }
            log(name + " " + answer);
        });
    }
}
