/*
 * Tests drive Translation.Trans through its static Path and Content, each in a fresh temporary
 * working directory. Load writes an optional dict, sets both statics, then calls Trans. The tests
 * check the returned strings and the files Trans leaves: dictSource, dictDiff.txt and err.txt.
 */
using System.Collections.Generic;
using System.IO;
using Slime_Rancher.Chinese;
using Xunit;

public class TranslationTests
{
    const string DictFolder = "SlimeRancher_Data/Managed/dict/";

    /// <summary>
    /// xUnit builds a new instance per test, so each test starts in an empty folder where the
    /// relative dict paths resolve.
    /// </summary>
    public TranslationTests()
    {
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
    }

    // Plays the game's part: writes the bundle's dict (when given), then hands the bundle to Trans.
    static Dictionary<string, string> Load(string bundle, string dict, params string[] keysAndTexts)
    {
        // A null dict writes nothing, so Trans must fall back to the given texts.
        if (dict != null)
        {
            Directory.CreateDirectory(DictFolder);
            File.WriteAllText(DictFolder + bundle + ".txt", dict);
        }
        Dictionary<string, string> strings = new Dictionary<string, string>();
        // Arguments come in key, text pairs; an odd count throws on keysAndTexts[i + 1].
        for (int i = 0; i < keysAndTexts.Length; i += 2)
            strings[keysAndTexts[i]] = keysAndTexts[i + 1];
        Translation.Path = bundle;
        Translation.Content = "source of " + bundle;
        return Translation.Trans(strings);
    }

    [Fact]
    public void TranslatesFromDictAndKeepsResult()
    {
        Assert.Equal("开始", Load("t1", "t1.play=开始\n", "t1.play", "Play")["t1.play"]);
        File.WriteAllText(DictFolder + "t1.txt", "t1.play=变了\n");
        // The changed file is ignored, so the bundle's first result is kept, and each test uses
        // its own bundle names.
        Assert.Equal("开始", Load("t1", null, "t1.play", "Play")["t1.play"]);
    }

    [Fact]
    public void WritesSourceForTranslators()
    {
        Load("t2", null, "t2.a", "A");
        Assert.Equal("source of t2", File.ReadAllText("dictSource/t2.txt"));
    }

    [Fact]
    public void CreditsTranslatorsInWatermark()
    {
        string mark = Load("t3", "l.version_watermark=x\n", "l.version_watermark", "v{0}")["l.version_watermark"];
        Assert.StartsWith("汉化由", mark);
        Assert.EndsWith("v{0}", mark);
    }

    [Fact]
    public void LogsKeyThatDiffersBetweenBundles()
    {
        Load("t4a", null, "t4.k", "One");
        Load("t4b", null, "t4.k", "Two");
        // Both bundles give key t4.k different texts, so the second load logs the later file with
        // both texts.
        Assert.Equal("File:t4b Key:t4.k V1:One V2:Two\r\n", File.ReadAllText("dictDiff.txt"));
    }

    [Fact]
    public void FollowsDictRules()
    {
        Assert.Equal("A", Load("t5none", null, "t5.none", "A")["t5.none"]);
        Assert.True(Directory.Exists(DictFolder));
        // The comment line, spacing, escaped '=', '\n', trailing-backslash joins and the two-'='
        // line are each checked below; t5.extra is not in the bundle and is not added, leaving 7
        // keys.
        string dict = "#t5.comment=注释\n t5.trim = 修剪 \nt5.eq\\=k=a\\=b\nt5.nl=一\\n二\n"
            + "t5.join=甲\\\n   乙\nt5.two=a=b\nt5.extra=多余\n";
        Dictionary<string, string> result = Load("t5", dict, "#t5.comment", "C", "t5.trim", "T",
            "t5.eq=k", "E", "t5.nl", "N", "t5.join", "J", "t5.two", "W", "t5.keep", "K");
        Assert.Equal("C", result["#t5.comment"]);
        Assert.Equal("修剪", result["t5.trim"]);
        Assert.Equal("a=b", result["t5.eq=k"]);
        Assert.Equal("一\n二", result["t5.nl"]);
        Assert.Equal("甲乙", result["t5.join"]);
        Assert.Equal("W", result["t5.two"]);
        Assert.Equal("K", result["t5.keep"]);
        Assert.Equal(7, result.Count);
    }

    [Fact]
    public void MergeErrorGoesToErrTxt()
    {
        // A folder named dictDiff.txt blocks the diff write; the error goes to err.txt while Trans
        // still returns.
        Directory.CreateDirectory("dictDiff.txt");
        Load("t6a", null, "t6.k", "One");
        Assert.Equal("Two", Load("t6b", null, "t6.k", "Two")["t6.k"]);
        Assert.Contains("dictDiff.txt", File.ReadAllText("err.txt"));
    }
}
