/*
 * Connects three static objects at startup: after initializing with UD, each object is built with
 * the same action, then callbacks route data between them. Reports from the first object lead to
 * name checks on the second, and log lines and sign-in alerts from both go to the third. Shared
 * sign-in, edition and pause flags gate every check, and the static init flag lets the delay setup
 * run once.
 */
using System.Collections.Concurrent;
using PuppeteerSharp;
using System.Text.Json;
using System.IO.Compression;
using Newtonsoft.Json;
using System.Net.Mail;
using System.Net.Http.Json;
using System;
using System.Threading;

namespace I2CCMD
{
    public class I2Ccmd
    {
        public static I2Cpp47icp i2Cpp47icp;
        public static I2Cpp4crm i2Cpp4Crm;
        public static I2Cpp4cp i2Cpp4cp; 

        public static void Start(string UD,Action act)
        {
            I2Cpp.init(UD); 
            i2Cpp47icp = new I2Cpp47icp(act);
            i2Cpp4Crm = new I2Cpp4crm(act); 
            Thread.Sleep(1000);
            i2Cpp4cp = new I2Cpp4cp(act);
            // Every message from the crm object is appended to the cp log, and 200 is returned.
            i2Cpp4Crm.SetFunc((msg) =>
            {
                i2Cpp4cp.addlog(msg);
                return 200;
            });
            i2Cpp47icp.checkWindow();
            Func<int, string, int,int> onReport = (userid, name,cityid) =>
            {
                // Runs initDelay only for the first report after sign-in; init stays true
                // afterward.
                if(i2Cpp47icp.SignIn && !init)
                {
                    i2Cpp4Crm.initDelay(userid);
                    init = true;
                }
                // Reports that fail any flag are dropped. Parentheses become full-width, so "A(B)"
                // is sent as "A（B）".
                if (i2Cpp47icp.SignIn && i2Cpp47icp.QJ && i2Cpp47icp.JKcity && i2Cpp4Crm.SignIn && !i2Cpp4cp.Pause)
                {
                    i2Cpp4Crm.verifyName(userid, name.Replace("(", "（").Replace(")", "）"), cityid, "");
                }
                return 200;
            };
            i2Cpp47icp.StartMonitor(onReport);

            i2Cpp4Crm.checkWindow(); 

            i2Cpp4cp.checkWindow();

            // The first message reports a missing sign-in before the edition check, and it is
            // empty when both pass.
            i2Cpp4cp.init(
                (!i2Cpp47icp.SignIn)? "7icp 未登录；":
                (!i2Cpp47icp.QJ) ? "只支持7icp的旗舰版" : "", 
                i2Cpp4Crm.SignIn?"": "ONE CRM 未登录；", 
                "");

            i2Cpp4cp.MonitorPause();
            Func<string, int> testName = (name) =>
            {
                // Only names longer than five characters are tried; 0 means a check began, and 200
                // means it was skipped.
                if (i2Cpp47icp.SignIn && i2Cpp47icp.QJ && i2Cpp4Crm.SignIn && !string.IsNullOrWhiteSpace(name) && name.Length > 5)
                {
                    Console.WriteLine(name + " 测试录入中");
                    i2Cpp4Crm.verifyName(0, name.Replace("(", "（").Replace(")", "）"), 0, "");
                    return 0;
                }
                return 200;
            };
            i2Cpp4cp.MonitorTest(testName);

            Func<string, int> icpAlert = (msg) =>
            {
                i2Cpp4cp.IcpAlert(msg);
                return 200;
            };

            i2Cpp47icp.MonitorSignIn(icpAlert, true);

            Func<string, int> crmAlert = (msg) =>
            {
                i2Cpp4cp.CrmAlert(msg);
                Console.WriteLine(msg);
                return 200;
            };

            i2Cpp4Crm.MonitorSignin(crmAlert);

            SystemSleep.PreventForCurrentThread(true);
        }

        public static void Stop()
        {
            I2Cpp.Close();
        }

        static string lastTestName = "";
        static bool init = false;
    }
}
