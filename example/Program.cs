/*
 * Runs the _main helpers end to end: it fills _main's static login fields, logs into the ERP
 * object and copies the database login it reports into _main, then builds both connection strings
 * before any SQL helper runs, as the tests also do. The same script then goes through the _f
 * helper set and the _l helper set. After that an invoice is posted, a password makes a round trip
 * through Encrypt and Decrypt, and a log entry and a failed query show what the helpers write to
 * files.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using LogoTransfer;
using UnityObjects;

// What the rest of a program does around _main, with the ERP and SQL Server stand-ins.
class Program
{
    static void Main()
    {
        _main.t_kadi = "kullanici"; _main.t_sifre = "sifre"; _main.t_firmano = "1"; _main.t_donemno = "1";
        _main.s_f_sunucu = "127.0.0.1"; _main.s_f_db = "firma"; _main.s_f_kadi = "sa"; _main.s_f_sifre = "sifre";

        IUnityApplication erp = new UnityApplication();
        // A non-numeric firm or period string makes int.Parse throw before any login happens.
        bool girdi = erp.Login(_main.t_kadi, _main.t_sifre, int.Parse(_main.t_firmano), int.Parse(_main.t_donemno));
        Console.WriteLine("Login: " + girdi + ", LoggedIn: " + erp.LoggedIn);
        int dbType, trnSup; string dbOwner, cnfgPassW;
        // The user, password, server and database land directly in _main's s_ fields; the other
        // out values stay in locals and are not used again.
        erp.GetDBConnInfo(out _main.s_kadi, out _main.s_sifre, out dbType, out _main.s_sunucu, out _main.s_db, out dbOwner, out trnSup, out cnfgPassW);
        _main.str_l_connection = "Data Source=" + _main.s_sunucu + ";Initial Catalog=" + _main.s_db + ";User Id=" + _main.s_kadi + ";Password=" + _main.s_sifre;
        _main.str_f_connection = "Data Source=" + _main.s_f_sunucu + ";Initial Catalog=" + _main.s_f_db + ";User Id=" + _main.s_f_kadi + ";Password=" + _main.s_f_sifre;
        Console.WriteLine("str_l_connection: " + _main.str_l_connection);
        Console.WriteLine("str_f_connection: " + _main.str_f_connection);

        Sql("_f", _main.komutcalistir_f, _main.komutcalistir_int_f, _main.komutcalistir_str_f, _main.komutcalistir_dt_f);
        Sql("_l", _main.komutcalistir_l, _main.komutcalistir_int_l, _main.komutcalistir_str_l, _main.komutcalistir_dt_l);

        Data fatura = erp.NewDataObject(DataObjectType.doSalesInvoice);
        fatura.New();
        Console.WriteLine("Post: " + fatura.Post() + ", ErrorCode: " + fatura.ErrorCode + ", ErrorDesc: '" + fatura.ErrorDesc + "'");

        string sifreli = _main.Encrypt(_main.s_f_sifre, "anahtar");
        Console.WriteLine("Encrypt: " + sifreli + ", Decrypt: " + _main.Decrypt(sifreli, "anahtar"));
        _main.txt_yaz("aktarim bitti", "aktarim_log.txt");
        // txt_yaz appends an entry whose last line is the message, so Last() prints aktarim bitti.
        Console.WriteLine("txt_yaz: aktarim_log.txt, " + File.ReadAllLines("aktarim_log.txt").Last());
        // The log is deleted first so that the lines read below are only what the failed call
        // writes.
        File.Delete("err_komutcalistir_int_f.txt");
        Console.WriteLine("bad command: " + _main.komutcalistir_int_f("select count(*) from olmayan_tablo"));
        // Blank lines and stack-trace lines starting with "at " are dropped, which leaves the
        // error text.
        Console.WriteLine("its log: " + string.Join(" ", File.ReadAllLines("err_komutcalistir_int_f.txt").Where(s => s != "" && !s.TrimStart().StartsWith("at "))));

        erp.Disconnect();
        Console.WriteLine("Disconnect, LoggedIn: " + erp.LoggedIn);
    }

    static void Sql(string ad, Func<string, int> komut, Func<string, int> say, Func<string, string> oku, Func<string, DataTable> tablo)
    {
        Console.WriteLine(ad + " create: " + komut("create table stok (kod text, ad text)"));
        Console.WriteLine(ad + " insert: " + komut("insert into stok values ('S1', 'Çay'), ('S2', 'Şeker')"));
        Console.WriteLine(ad + " count: " + say("select count(*) from stok"));
        Console.WriteLine(ad + " value: " + oku("select ad from stok where kod = 'S2'"));
        // Each row prints as its values joined by " | ", for example S1 | Çay.
        foreach (DataRow satir in tablo("select * from stok").Rows)
            Console.WriteLine(ad + " row: " + string.Join(" | ", satir.ItemArray));
    }
}
