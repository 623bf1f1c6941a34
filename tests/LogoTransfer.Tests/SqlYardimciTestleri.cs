using System;
using System.Data;
using System.IO;
using System.Linq;
using LogoTransfer;
using Xunit;

// Needs the SQL Server stand-in: run under stubs/with-sqlserver.
public class SqlYardimciTestleri
{
    const string firma = "Data Source=127.0.0.1;Initial Catalog=firma;User Id=sa;Password=sifre";
    const string erp = "Data Source=127.0.0.1;Initial Catalog=erp;User Id=sa;Password=sifre";

    static void Calisir(Func<string, int> komut, Func<string, int> say, Func<string, string> oku, Func<string, DataTable> tablo)
    {
        komut("create table cari (kod integer, ad text)");
        Assert.Equal(2, komut("insert into cari values (1, 'Çiçek'), (2, 'Şule')"));
        Assert.Equal(2, say("select count(*) from cari"));
        Assert.Equal("Şule", oku("select ad from cari where kod = 2"));
        DataTable dt = tablo("select * from cari order by kod");
        Assert.Equal(new[] { "kod", "ad" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        // The integer column comes back as long, for example 1L, not as int.
        Assert.Equal(new object[] { 1L, "Çiçek", 2L, "Şule" }, dt.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
    }

    [Fact]
    public void Firma_veritabaninda_calisir()
    {
        _main.str_f_connection = firma;
        _main.str_l_connection = "";
        Calisir(_main.komutcalistir_f, _main.komutcalistir_int_f, _main.komutcalistir_str_f, _main.komutcalistir_dt_f);
    }

    [Fact]
    public void Erp_veritabaninda_calisir()
    {
        _main.str_f_connection = "";
        _main.str_l_connection = erp;
        Calisir(_main.komutcalistir_l, _main.komutcalistir_int_l, _main.komutcalistir_str_l, _main.komutcalistir_dt_l);
    }

    [Fact]
    public void Reddedilen_komut_varsayilani_doner_ve_hatayi_yazar()
    {
        const string sql = "select ad from olmayan_tablo";
        _main.str_f_connection = firma;
        _main.str_l_connection = erp;
        // Old logs are deleted so that each file checked below must have been written by this run.
        foreach (string f in Directory.GetFiles(".", "err_komutcalistir_*.txt")) File.Delete(f);
        Assert.Equal(0, _main.komutcalistir_f(sql));
        Assert.Equal(0, _main.komutcalistir_int_f(sql));
        Assert.Equal("", _main.komutcalistir_str_f(sql));
        // A rejected table query gives a DataTable with no columns, not null.
        Assert.Empty(_main.komutcalistir_dt_f(sql).Columns);
        Assert.Equal(0, _main.komutcalistir_l(sql));
        Assert.Equal(0, _main.komutcalistir_int_l(sql));
        Assert.Equal("", _main.komutcalistir_str_l(sql));
        Assert.Empty(_main.komutcalistir_dt_l(sql).Columns);
        // Each helper logs to its own file named from its suffix; for example, int_l gives
        // err_komutcalistir_int_l.txt.
        foreach (string ad in new[] { "f", "int_f", "str_f", "dt_f", "l", "int_l", "str_l", "dt_l" })
            Assert.Contains("no such table: olmayan_tablo", File.ReadAllText("err_komutcalistir_" + ad + ".txt"));
    }
}
