using System;
using System.Linq;
using Behave.Runtime;
using UnityEngine;
using Xunit;
using Resources = Behave.Runtime.Resources;

public class RuntimeHelperTests
{
    public RuntimeHelperTests() { EngineHost.Reset(); }

    [Fact]
    public void CoreInitLogsTheVersionBannerOnce()
    {
        // The private static flag is cleared by reflection, so Init takes its first-run path even
        // if another test already called it.
        typeof(Core).GetField("m_DidInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        Core.Init();
        Core.Init();
        // Two Init calls must leave exactly one banner line in the log.
        Assert.Equal(new[] { "PriroVex Behave version 2.3.4 (a5402fc) - Copyright (C) John Doe - PriroVex 2014" }, EngineHost.Log);
    }

    [Fact]
    public void LogFormatsOnlyWhenGivenArguments()
    {
        Resources.Log("{literal}");
        Resources.LogWarning("{0} and {1}", 1, "two");
        Resources.LogError("{x}");
        // "{x}" would be an invalid format string, so it can only pass unchanged if formatting is
        // skipped when there are no arguments.
        Assert.Equal(new[] { "{literal}", "Warning: 1 and two", "Error: {x}" }, EngineHost.Log);
    }

    class Target { public BehaveResult Run(Behave.Runtime.Tree sender) { return BehaveResult.Success; } }

    [Fact]
    public void ClearDelegateClearsOnlyForItsTarget()
    {
        var mine = new Target();
        TickForward forward = mine.Run;
        // A different Target instance must leave the delegate untouched.
        Resources.ClearDelegate(ref forward, new Target());
        Assert.NotNull(forward);
        Resources.ClearDelegate(ref forward, mine);
        Assert.Null(forward);
        var other = new Target();
        // With the chain mine, other, mine, clearing mine must remove both of its entries and keep
        // only other's.
        forward = (TickForward)mine.Run + other.Run + mine.Run;
        Resources.ClearDelegate(ref forward, mine);
        Assert.Equal(new object[] { other }, forward.GetInvocationList().Select(handler => handler.Target));
        forward += mine.Run;
        // The overload without a target clears the whole delegate.
        Resources.ClearDelegate(ref forward);
        Assert.Null(forward);
    }

    [Fact]
    public void ResourcesComeFromTheAssembly()
    {
        // An unknown resource name throws ArgumentException.
        Assert.Throws<ArgumentException>(() => Resources.GetByteResource("Missing.png"));
        Assert.Equal((16, 16), (Resources.Logo.width, Resources.Logo.height));
        // Repeated reads must return the same 16×16 texture object.
        Assert.Same(Resources.Logo, Resources.Logo);
    }
}
