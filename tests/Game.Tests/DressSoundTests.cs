using System.Linq;
using UnityEngine;
using Xunit;

// The dress-up voice lines (carpet, collar): every third choice plays one of the page's dress-up lines.
public class DressSoundTests
{
    class DressPage : GamePageManager
    {
        protected override void Init() { }
        protected override void OnLoadingRemoved() { }
    }

    [Fact]
    public void DressUpPlaysTheDressLines()
    {
        Scene.New("CleanBathroom");
        var page = Scene.Add<DressPage>("Page");
        EngineHost.Frames(1);
        EngineHost.Reports.Clear();
        Random.InitState(7);

        for (int i = 0; i < 30; i++) page.PlayDressRandomSound();

        var lines = EngineHost.Reports.Where(r => r.StartsWith("sound: ")).Select(r => r.Substring(7)).ToArray();
        Assert.Equal(10, lines.Length);
        Assert.All(lines, l => Assert.Contains(l, new[] { "Pretty", "MyFavorite", "Cool", "Great", "Perfect", "Cute" }));
        Assert.Contains(lines, l => l == "Pretty" || l == "MyFavorite" || l == "Cute");
    }
}
