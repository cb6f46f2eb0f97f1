// Stand-in for the settings that the host program keeps in the registry for this window:
// writes Host, Database, User, Pass, ODBCDriver, DSNName and ODBCOptions under the key that
// frmMain.REG_KEY names, pointing at the PostgreSQL stand-in that stubs/db.sh sets up.
// Pass is stored in the form that frmMain.DecodeItEx reads back. stubs/settings.sh runs it;
// the window's tests call Write directly.
using System;
using System.Reflection;
using Microsoft.Win32;

public static class StoredSettings {
    public static readonly string Host = Setting("DB_HOST", "localhost");
    public static readonly string Database = Setting("DB_NAME", "lotreport");
    public static readonly string User = Setting("DB_USER", "lotreport");
    public static readonly string Pass = Setting("DB_PASS", "Lot4Report");

    static void Main() {
        Write(Pass);
        Console.WriteLine("Registry settings written.");
    }

    public static void Write(string pass) {
        using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(FormConst("REG_KEY"))) {
            rk.SetValue("Host", Host);
            rk.SetValue("Database", Database);
            rk.SetValue("User", User);
            rk.SetValue("Pass", Encode(pass));
            rk.SetValue("ODBCDriver", "{PostgreSQL Unicode}");
            rk.SetValue("DSNName", string.Empty);
            rk.SetValue("ODBCOptions", string.Empty);
        }
    }

    // Each character moves forward within the map by its position plus one, wrapping around.
    static string Encode(string s) {
        string map = FormConst("asciimap3");
        string res = string.Empty;
        for (int i = 0; i < s.Length; i++) {
            int ix = map.IndexOf(s[i]);
            if (ix < 0) throw new ArgumentException("Character not storable: " + s[i]);
            res += map[(ix + i + 1) % map.Length];
        }
        return res;
    }

    static string FormConst(string name) {
        FieldInfo f = typeof(CCLotReport.frmMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
        return (string)f.GetRawConstantValue();
    }

    static string Setting(string name, string def) {
        return Environment.GetEnvironmentVariable(name) ?? def;
    }
}
