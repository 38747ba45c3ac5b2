// Stand-in for the game's web API: the PHP pages at http://localhost/gamechien/*.php, which can't be had here.
// Accounts live in memory; the skin catalogue is skins.json beside it, with blank placeholder icons in skins/.
// Values are strings, as PHP's are. Run it (port 80), or call Start() in process.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

public class TaiKhoan
{
    public string id, tai_khoan, mat_khau, email, level = "1", tien = "150", skin = "", so_tran_thang = "0", so_tran_thua = "0", so_nguoi_giet = "0";
    public HashSet<string> skins = new();
}

public static class GameChien
{
    static readonly List<TaiKhoan> accounts = new();
    static readonly string folder = AppContext.BaseDirectory;
    static readonly List<Dictionary<string, string>> catalogue =
        JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(Path.Combine(folder, "skins.json")));

    static void Main()
    {
        Start();
        Console.WriteLine("gamechien: http://localhost/gamechien/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static void Start()
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:80/gamechien/");
        listener.Start();
        new Thread(() => { while (true) Serve(listener.GetContext()); }) { IsBackground = true }.Start();
    }

    static void Serve(HttpListenerContext context)
    {
        NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        byte[] answer = null;
        try { answer = Answer(context.Request.Url.Segments.Last(), form); }
        catch (Exception e) { Console.WriteLine(e.Message); }
        if (answer == null) context.Response.StatusCode = 404;
        else context.Response.OutputStream.Write(answer);
        context.Response.Close();
    }

    static byte[] Answer(string page, NameValueCollection form)
    {
        TaiKhoan player = accounts.Find(a => a.id == form["id_player"]) ?? new TaiKhoan();
        string text;
        switch (page)
        {
            case "DangKy.php":
                if (accounts.Exists(a => a.tai_khoan == form["taikhoan"])) text = "Tài khoản này đã được dùng";
                else
                {
                    accounts.Add(new TaiKhoan { id = (accounts.Count + 1).ToString(), tai_khoan = form["taikhoan"], mat_khau = form["matkhau"], email = form["email"] });
                    text = "Đăng Ký Thành Công";
                }
                break;
            case "DangNhap.php":
                TaiKhoan account = accounts.Find(a => a.tai_khoan == form["taikhoan"]);
                text = account == null ? "Tài khoản không tồn tại" : account.mat_khau != form["matkhau"] ? "Sai Mật Khẩu" : account.id;
                break;
            case "GetUser.php": text = Json(new { playerList = accounts.Select(Row) }); break;
            case "GetPlayerInfo.php": text = Json(new { playerList = accounts.Where(a => a == player).Select(Row) }); break;
            case "CuaHang.php": text = Json(new { cuaHang = catalogue.Where(s => !player.skins.Contains(s["id_skin"])) }); break;
            case "GetPlayerSkin.php":
                text = Json(new { playerSkin = catalogue.Where(s => player.skins.Contains(s["id_skin"])).Select(s => new { id_skin = s["id_skin"], ten_skin = s["ten_skin"], hinh_anh = s["hinh_anh"] }) });
                break;
            case "GetSkinIcon.php": return File.ReadAllBytes(Path.Combine(folder, form["path"]));
            case "InsertPlayerSkin.php": text = player.skins.Add(form["skin"]) ? "1" : "0"; break; // a skin owned already is refused, as a key would
            case "UpdateSkin.php": player.skin = form["skin"]; text = "1"; break;
            case "UpdateMoney.php": player.tien = form["tien"]; text = "1"; break;
            case "UpdateWinLose.php":
                if (form["win_or_lose"] == "1") player.so_tran_thang = (int.Parse(player.so_tran_thang) + 1).ToString();
                else player.so_tran_thua = (int.Parse(player.so_tran_thua) + 1).ToString();
                text = "1";
                break;
            default: return null;
        }
        return Encoding.UTF8.GetBytes(text);
    }

    static object Row(TaiKhoan a) => new { a.tai_khoan, a.mat_khau, a.level, a.tien, a.skin, a.so_tran_thang, a.so_tran_thua, a.so_nguoi_giet };

    static string Json(object value) => JsonSerializer.Serialize(value);
}
