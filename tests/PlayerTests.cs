using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStub;
using Xunit;

public class PlayerTests : Harness
{
    [Fact]
    public void TheDemoMenuOpensTheSceneOfTheTappedButton()
    {
        foreach (string f in Directory.GetFiles(Path.Combine(TestPaths.Repo, "player", "scenes"), "*.scene")) Host.DefineSceneFile(f);
        Host.Start("AllDemo");
        Host.Execute("click Canvas/ShapeDemo");
        Assert.Equal("ShapeDemo", SceneManager.GetActiveScene().name);
    }
}

static class TestPaths
{
    public static string Repo
    {
        get
        {
            string d = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(d, "Game.csproj"))) d = Path.GetDirectoryName(d);
            return d;
        }
    }
}
