// The base of every test: fresh PlayerPrefs and stand-in state, the example's scenes, and a
// player's hands (the example's commands) and eyes (objects by name).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "nonogram-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(dir);
        Host.PrefsPath = Path.Combine(dir, "game.prefs");
        Host.CloudPath = Path.Combine(dir, "cloud");
        Host.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        Host.Platform = RuntimePlatform.Android;
        Host.Language = SystemLanguage.English;
        Host.Online = false;
        Host.PlayerName = null;
        Host.ScreenWidth = 1920; Host.ScreenHeight = 1080;
        Host.Output = null;
        Scenes.Register();
        Relaunch();
    }

    // The app is closed and started again: objects, stand-ins and the store go, PlayerPrefs reload
    // from disk. Unity IAP is initialized once a run, so its controller goes too.
    protected static void Relaunch()
    {
        Host.Reset();
        typeof(Purchaser).GetField("m_StoreController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(dir, true); } catch (IOException) { }
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Frame();
    }

    protected static void Wait(float seconds) => Host.Run(seconds);

    // Runs an example command and returns what it prints.
    protected static string Do(string command) => Program.Run(command);

    // Taps a button; it must be shown, on the screen, respond and not be covered.
    protected static void Click(string name) => Assert.Equal("", Do("click " + name));

    protected static GameObject Find(string name) => Host.Find(name) ?? throw new Xunit.Sdk.XunitException("no object " + name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static bool Shown(string name) => Host.Find(name) is GameObject go && go.activeInHierarchy;
    protected static string Text(string name) => Get<Text>(name).text;
    protected static string SpriteOf(string name) => Get<Image>(name)?.sprite?.name ?? Get<SpriteRenderer>(name).sprite.name;
    protected static bool Heard(string line) => Host.Events.Contains(line);

    protected static void Prefs(params (string key, int value)[] values)
    {
        foreach (var (key, value) in values) PlayerPrefs.SetInt(key, value);
    }

    // A player who has seen the first-run intro and tutorials.
    protected static void ReturningPlayer() => Prefs(("FirstStart", 4), ("CurChapter", 1), ("1_Ch", 1));

    // From the title to the chapter map.
    protected static void ToMap()
    {
        Load("Main");
        Wait(7);
        Click("StartButton");
        Wait(3);
        Assert.Equal("List", SceneManager.GetActiveScene().name);
    }

    // A stage as the program starts it: chosen on the stage panel, then the board is built.
    protected static void StartStage(string key, int zone = 0)
    {
        Load("Main");
        Wait(0.1f);
        DataBase db = DataBase.GetInstance;
        db.curStage = key;
        db.curStageData = db.mapData[key];
        db.bigMapZoneNum = zone;
        db.curChapter = int.Parse(key.Substring(1).Split('_')[0]);
        db.curChapterNormalKeyArr = Enumerable.Range(1, 10).Select(s => $"S{db.curChapter}_{s}").ToArray();
        db.curChapterBigmapKey = "B" + db.curChapter;
        Load("Game");
        Wait(3);
    }

    protected static GameManager Board => UnityEngine.Object.FindObjectOfType<GameManager>();
    protected static GameManager.TILEINFO Cell(int x, int y) => Board.myNote[x, y];
    protected static Vector2 CellPos(int x, int y) => Program.ScreenPos(Find($"Tile_{x}_{y}"));

    // A touch drag from one cell to another.
    protected static void Drag(int x1, int y1, int x2, int y2)
    {
        Vector2 a = CellPos(x1, y1), b = CellPos(x2, y2);
        Do($"press {a.x} {a.y}");
        Do($"move {b.x} {b.y}");
        Do("release");
    }

    // Paints a picture into a copy of the shipped atlases: rows from the top, 'X' a picture cell.
    // For a big map, zone picks the size x size square to paint.
    protected void Picture(string key, int zone, params string[] rows)
    {
        string res = Path.Combine(dir, "Resources");
        if (Host.ResourcesPath != res)
        {
            Directory.CreateDirectory(res);
            foreach (string f in Directory.GetFiles(Host.ResourcesPath)) File.Copy(f, Path.Combine(res, Path.GetFileName(f)));
            Host.ResourcesPath = res;
        }
        string[] col = File.ReadLines(Path.Combine(res, "MapData.csv")).First(l => l.StartsWith(key + ",")).Split(',');
        int x0 = int.Parse(col[4]), y0 = int.Parse(col[5]), size = int.Parse(col[8]);
        bool big = col[9] == "1";
        if (big)
        {
            int perRow = int.Parse(col[6]) / size;
            x0 += (zone - 1) % perRow * size;
            y0 += (zone - 1) / perRow * size;
        }
        string file = Path.Combine(res, big ? "BigMapAtlas.png" : "NormalMapAtlas.png");
        var atlas = new Texture2D(1, 1);
        atlas.LoadImage(File.ReadAllBytes(file));
        for (int r = 0; r < rows.Length; r++)
            for (int c = 0; c < rows[r].Length; c++)
                if (rows[r][c] == 'X') atlas.SetPixel(x0 + c, atlas.height - 1 - (y0 + r), new Color(0.8f, 0.1f, 0.2f, 1));
        File.WriteAllBytes(file, Png(atlas));
    }

    static byte[] Png(Texture2D t)
    {
        var raw = new MemoryStream();
        for (int y = t.height - 1; y >= 0; y--)
        {
            raw.WriteByte(0);
            for (int x = 0; x < t.width; x++)
            {
                Color32 c = t.GetPixel(x, y);
                raw.Write(new[] { c.r, c.g, c.b });
            }
        }
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", Be(t.width).Concat(Be(t.height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    static byte[] Be(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        uint crc = 0xffffffff;
        foreach (byte b in td)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xedb88320 & (uint)-(int)(crc & 1));
        }
        s.Write(Be(data.Length)); s.Write(td); s.Write(Be((int)~crc));
    }
}
