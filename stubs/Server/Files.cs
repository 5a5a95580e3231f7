// Stands in for the files and pages of the real services: a bill's PDF, the offers site's posts and
// images, the news pages and plain pages for the payment gateway's return addresses.
using System.Buffers.Binary;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace ElleVel.StubServer;

public static class Files
{
    /// <summary>A one-page PDF (Helvetica) with one line of ASCII text per argument.</summary>
    public static byte[] Pdf(params string[] lines)
    {
        var text = string.Concat(lines.Select((l, i) =>
            $"BT /F1 12 Tf 50 {780 - 20 * i} Td ({l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj ET\n"));
        string[] objects =
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(text)} >>\nstream\n{text}endstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }

    /// <summary>A white RGB PNG of the given size, the offers' image placeholder.</summary>
    public static byte[] BlankPng(int width, int height)
    {
        var raw = new byte[height * (1 + width * 3)];
        Array.Fill(raw, (byte)255);
        for (var y = 0; y < height; y++) raw[y * (1 + width * 3)] = 0;
        var packed = new MemoryStream();
        using (var z = new ZLibStream(packed, CompressionLevel.Optimal)) z.Write(raw);
        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8; header[9] = 2;
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        void Chunk(string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var n = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(n, data.Length);
            png.Write(n);
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(n, ~crc);
            png.Write(n);
        }
        Chunk("IHDR", header);
        Chunk("IDAT", packed.ToArray());
        Chunk("IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    /// <summary>
    /// The posts of one category as the offers site's posts API gives them: each offer's fields
    /// written as JSON with typographic quotes inside a paragraph, HTML-encoded as the site does.
    /// </summary>
    public static object Posts(IEnumerable<OfferRec> offers) => offers.Select(o =>
    {
        string Q(string v) => "&#8220;" + WebUtility.HtmlEncode(v) + "&#8221;";
        var fields = new[] { ("Offer_Link", o.Link), ("Offer_Link_Image", o.Image), ("Offer_Content", o.Content), ("Offer_Button_Text", o.ButtonText) };
        var body = "{" + string.Join(", ", fields.Select(f => $"{Q(f.Item1)}: {Q(f.Item2)}")) + "}";
        return new { id = o.Id, title = new { rendered = WebUtility.HtmlEncode(o.Title) }, content = new { rendered = $"<p>{body}</p>\n", @protected = false }, categories = new[] { o.Category } };
    }).ToList();

    public static string Page(string title, string body) =>
        $"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head>\n<body><h1>{WebUtility.HtmlEncode(title)}</h1>\n{body}\n</body></html>\n";

    public static string News(bool mobile) => Page("Notizie DALLERIX Energia",
        "<ul>\n<li><b>Bolletta online</b>: attiva la bolletta digitale dall'app e ricevila via email.</li>\n" +
        "<li><b>Autolettura gas</b>: inserisci la lettura del contatore nel periodo indicato in bolletta.</li>\n" +
        "<li><b>Teleriscaldamento</b>: avviata la nuova stagione termica.</li>\n</ul>\n" +
        (mobile ? "" : "<p><a href=\"http://utility-portal.example/index.php/news-mobile/\">Tutte le notizie</a></p>"));
}
