using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartUpLoadsTheDataAndThePacksThenOpensHome()
    {
        List<string> log = World.Log;
        Assert.Contains("resources: colorGame/json", log);
        Assert.Equal(48, Exchange.check.Length);
        Assert.NotNull(Exchange.allBundle24);
        Assert.NotNull(Exchange.allBundle48);
        Assert.NotNull(Exchange.paintLineSaveNormalSP);
        Assert.Contains(log, l => l.StartsWith("www: ") && l.Contains("soundENB.sytatra"));
        Assert.Contains("scene: home", log);
    }
}
