/*
 * Checks that txt_yaz appends one timestamped entry per call, and that Encrypt gives Base64 text
 * unlike its input, which Decrypt turns back into the input.
 */
using System;
using System.IO;
using LogoTransfer;
using Xunit;

public class YardimciTestleri
{
    [Fact]
    public void Txt_yaz_dosyayi_acar_ve_sonuna_ekler()
    {
        string dosya = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        _main.txt_yaz("birinci", dosya);
        _main.txt_yaz("ikinci", dosya);
        // Each entry is a newline, a dotted date and a hh:mm:ss time followed by "::", a blank
        // line, then the message and a newline.
        string tarih = @"\n\d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d::\n\n";
        Assert.Matches("^" + tarih + "birinci\n" + tarih + "ikinci\n$", File.ReadAllText(dosya).Replace("\r\n", "\n"));
    }

    [Fact]
    public void Sifre_sifrelenir_ve_geri_cozulur()
    {
        string metin = "Şifre: çağrı-ĞÜŞİÖÇ ığüşöç 123";
        string sifreli = _main.Encrypt(metin, "anahtar");
        Assert.NotEqual(metin, sifreli);
        Convert.FromBase64String(sifreli);
        Assert.Equal(metin, _main.Decrypt(sifreli, "anahtar"));
    }
}
